/*
 * Base class for stored objects that gives each one an integer key Id and a Timestamp mapped to a
 * datetime2 column. IsReference makes shared or cyclic object graphs serialize by reference.
 * Subclasses also get a lazily built list of date-time format strings read from configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Represents the base entry class for all objects kept in the store
    /// </summary>
    [DataContract(IsReference = true)]
    public class Entry
    {
        //  Id
        [DataMember]
        [Key]
        public int Id { get; set; }

        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Lazy runs GetDateTimeFormats once, on the first read of Value, so later changes to the
        /// setting are not picked up.
        /// </summary>
        protected static Lazy<List<string>> dateTimeFormats = new Lazy<List<string>>(GetDateTimeFormats);

        protected static List<string> GetDateTimeFormats()
        {
            var result = new List<string>();
            var formats = ConfigurationManager.AppSettings["DateTimeFormats"];
            if (string.IsNullOrEmpty(formats))
            {
                result.Add("MM/dd/yyyy hh:mm:ss tt");
            }
            else
            {
                // Empty segments are kept, so "a;;b" yields three formats, one of them empty.
                var splitNoNull = formats.Split(new[]{';'});
                for (int i =0; i < splitNoNull.Length; i++)
                    result.Add(splitNoNull[i]);
            }
            return result;
        }
        //  Empty constructor

        public Entry()
        {
        }
    }
}
