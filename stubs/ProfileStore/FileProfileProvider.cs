// Stands in for the ASP.NET SQL profile store (SqlProfileProvider over aspnetdb on SQL Server), which
// the web console's user settings (ProfileBagHelper) are kept in: each user's profile properties are
// kept in one XML file, App_Data/Profiles/<user>.xml under the site.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Xml.Linq;

namespace ProfileStore
{
    public class FileProfileProvider : ProfileProvider
    {
        private static readonly object FileLock = new object();

        /// <summary>
        /// The SQL store keeps each application's profiles apart by this name; here it is only held
        /// and plays no part in where the profiles are stored.
        /// </summary>
        public override string ApplicationName { get; set; }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            XElement stored = Load((string)context["UserName"]);
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                // As the SQL store does: values of simple types are kept as text, others as XML.
                if (property.SerializeAs == SettingsSerializeAs.ProviderSpecific)
                {
                    property.SerializeAs = property.PropertyType.IsPrimitive || property.PropertyType == typeof(string) ? SettingsSerializeAs.String : SettingsSerializeAs.Xml;
                }

                var value = new SettingsPropertyValue(property);
                XElement saved = stored.Elements("property").FirstOrDefault(e => (string)e.Attribute("name") == property.Name);
                if (saved != null)
                {
                    value.SerializedValue = saved.Value;
                    value.Deserialized = false;
                    value.IsDirty = false;
                }
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            string user = (string)context["UserName"];
            lock (FileLock)
            {
                XElement stored = Load(user);
                foreach (SettingsPropertyValue value in collection)
                {
                    stored.Elements("property").Where(e => (string)e.Attribute("name") == value.Name).Remove();
                    stored.Add(new XElement("property", new XAttribute("name", value.Name), Convert.ToString(value.SerializedValue)));
                }
                Directory.CreateDirectory(Folder);
                stored.Save(FileOf(user));
            }
        }

        /// <summary>
        /// The SQL store carries out these profile deletions, counts and searches in its database;
        /// every one of them throws NotSupportedException in this stub.
        /// </summary>
        public override int DeleteProfiles(ProfileInfoCollection profiles) { throw new NotSupportedException(); }
        public override int DeleteProfiles(string[] usernames) { throw new NotSupportedException(); }
        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }
        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }
        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }

        private static string Folder
        {
            get { return Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "Profiles"); }
        }

        private static string FileOf(string user)
        {
            // Unlike the SQL store, which keys profiles by the whole user name, characters not
            // allowed in file names are dropped here, so "a/b" and "ab" share ab.xml.
            return Path.Combine(Folder, string.Concat((user ?? string.Empty).Split(Path.GetInvalidFileNameChars())) + ".xml");
        }

        private static XElement Load(string user)
        {
            lock (FileLock)
            {
                return File.Exists(FileOf(user)) ? XElement.Load(FileOf(user)) : new XElement("profile");
            }
        }
    }
}
