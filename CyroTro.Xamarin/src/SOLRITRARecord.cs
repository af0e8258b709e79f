/*
 * Base for SQLite records. It supplies an auto-increment integer primary key Id, property-change
 * notification for bindings, and JSON helpers built on Newtonsoft.Json. Dispose does nothing; it
 * exists so records meet the IDisposable constraint the repositories put on T.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyroTro.Xamarin
{
    public class SOLRITRARecord : INotifyPropertyChanged, IDisposable
	{
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so setters can
        /// call this with no arguments.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
        #region public properties and methods
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public override string ToString()
        {
            // Produces text such as "SOLRITRAUserConfigModel Id:1", which the repository's debug
            // lines use when they interpolate an item.
            return string.Format("{0} Id:{1}", GetType().Name, Id);
        }
        public string SerializeObject()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Does not read the instance. It deserializes into T and returns the result typed as the
        /// base class.
        /// </summary>
        public SOLRITRARecord DeserializeObject<T> (string messageJSON) where T : SOLRITRARecord
        {
            return (SOLRITRARecord)JsonConvert.DeserializeObject<T>(messageJSON);
        }
        #endregion
        public void Dispose()
        {
            // nothing here..
        }
    }
}
