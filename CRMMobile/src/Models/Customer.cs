/*
 * Customer record that merges person, email, address, phone, credit score and value segment data
 * into one flat object. Each linked item appears as an id next to its text. BirthDate and
 * CreateDate are non-nullable DateTime values, so a missing date reads as DateTime.MinValue.
 */
using System;

namespace CRMMobile.Models
{
    public class Customer
    {
        public byte DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public int CustomerId { get; set; }
        public int PersonId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public int PersonEmailId { get; set; }
        public string EmailDescription { get; set; }
        public byte PersonTypeId { get; set; }
        public string PersonTypeDescription { get; set; }
        public int AddressId { get; set; }
        public string AddressDescription { get; set; }
        public int PersonPhoneId { get; set; }
        public string PhoneNumber { get; set; }
        public short CreditScoreId { get; set; }
        public string CreditScore { get; set; }
        public short ValueSegmentId { get; set; }
        public string ValueSegmentDescription { get; set; }
        public DateTime BirthDate { get; set; }
        public string Status { get; set; }
        public DateTime CreateDate { get; set; }

    }
}
