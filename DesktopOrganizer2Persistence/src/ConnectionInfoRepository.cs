using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DesktopOrganizer2.DataModels.Abstract;
using DesktopOrganizer2.Interfaces;
using Newtonsoft.Json.Linq;
using SQLite;

namespace DesktopOrganizer2.Persistence
{
    /// <summary>
    /// Saved connections of every kind. A row keeps the concrete type and, as JSON, each public
    /// settable property of a plain type (host, user, password, port, certificate, key file, login
    /// method, fingerprint, display name, ...); reading builds the same type through its (Guid id)
    /// constructor and sets them back.
    /// </summary>
    public class ConnectionInfoRepository : IRepository<ConnectionInfoAbstract>
    {
        public ConnectionInfoAbstract GetById(Guid id)
        {
            using (var db = Database.UserData())
            {
                var row = db.Find<ConnectionRow>(id);
                return row == null ? null : ToConnection(row);
            }
        }

        public IEnumerable<ConnectionInfoAbstract> List()
        {
            using (var db = Database.UserData())
            {
                return db.Table<ConnectionRow>().ToList().Select(ToConnection).ToList();
            }
        }

        public bool HasValues()
        {
            using (var db = Database.UserData())
            {
                return db.Table<ConnectionRow>().Count() > 0;
            }
        }

        public void Add(ConnectionInfoAbstract entity)
        {
            using (var db = Database.UserData())
            {
                db.Insert(ToRow(entity));
            }
        }

        public void Delete(ConnectionInfoAbstract entity)
        {
            using (var db = Database.UserData())
            {
                db.Delete<ConnectionRow>(entity.Id);
            }
        }

        public void Edit(ConnectionInfoAbstract entity)
        {
            using (var db = Database.UserData())
            {
                db.Update(ToRow(entity));
            }
        }

        /// <summary>
        /// Public get and set, no index, and a type JSON gives back as it was (S3's Endpoint is
        /// left out: it is kept in Hostname).
        /// </summary>
        private static IEnumerable<PropertyInfo> StoredProperties(Type kind) =>
            kind.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.CanRead && x.GetSetMethod() != null && x.GetIndexParameters().Length == 0)
                .Where(x => x.PropertyType.IsPrimitive || x.PropertyType.IsEnum || x.PropertyType == typeof(string) || x.PropertyType == typeof(byte[]));

        private static ConnectionRow ToRow(ConnectionInfoAbstract entity)
        {
            var properties = new JObject();
            foreach (var property in StoredProperties(entity.GetType()))
            {
                var value = property.GetValue(entity);
                properties[property.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            }
            return new ConnectionRow { Id = entity.Id, Kind = entity.GetType().FullName, Properties = properties.ToString() };
        }

        private static ConnectionInfoAbstract ToConnection(ConnectionRow row)
        {
            var kind = typeof(ConnectionInfoAbstract).Assembly.GetType(row.Kind, true);
            var connection = (ConnectionInfoAbstract)Activator.CreateInstance(kind, row.Id);
            var properties = JObject.Parse(row.Properties);
            foreach (var property in StoredProperties(kind).Where(x => properties[x.Name] != null))
            {
                property.SetValue(connection, properties[property.Name].ToObject(property.PropertyType));
            }
            return connection;
        }
    }

    [Table("Connection")]
    internal class ConnectionRow
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        /// <summary>
        /// Full name of the concrete connection type.
        /// </summary>
        public string Kind { get; set; }

        public string Properties { get; set; }
    }
}
