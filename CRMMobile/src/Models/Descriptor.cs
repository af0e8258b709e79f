/*
 * Descriptor record whose equality uses only Description and DescriptorId; ShortName and
 * IsRequired are ignored. For example, two descriptors with id 3 and description "X" compare equal
 * even if IsRequired differs. This makes it usable for Distinct, Contains and as a dictionary key.
 */
using System;

namespace CRMMobile.Models
{
    public class Descriptor : IEquatable<Descriptor>
    {
        public byte DescriptorId { get; set; }
        public string Description { get; set; }
        public string ShortName { get; set; }
        public bool IsRequired { get; set; }

        public bool Equals(Descriptor other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Description == other.Description && this.DescriptorId == other.DescriptorId;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a Descriptor turns into null here and compares unequal.
            return this.Equals(obj as Descriptor);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so objects that are equal also
            // share a hash code; a null Description is allowed.
            return (Description, DescriptorId).GetHashCode();
        }
    }
}
