// Stand-in for Realm: a store of objects kept in a file (default.realm in the local application data folder),
// so that they are there when the app starts again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Realms
{
    public class RealmObject
    {
    }

    public sealed class Realm : IDisposable
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        readonly List<RealmObject> objects;

        Realm() => objects = File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<List<RealmObject>>(File.ReadAllText(FilePath), settings)
            : new List<RealmObject>();

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "default.realm");

        public static Realm GetInstance() => new Realm();

        public IQueryable<T> All<T>() where T : RealmObject => objects.OfType<T>().ToList().AsQueryable();

        public void Write(Action action)
        {
            action();
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(objects, settings));
        }

        /// <summary>
        /// Adds even outside Write, unlike Realm, which throws; only Write saves the file.
        /// </summary>
        public T Add<T>(T item) where T : RealmObject
        {
            objects.Add(item);
            return item;
        }

        public void Remove(RealmObject item) => objects.Remove(item);

        // The stand-in holds no native handle: it reads the file when opened and writes it on each Write.
        public void Dispose()
        {
        }
    }
}
