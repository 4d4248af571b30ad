// Stand-in for the Realm object database (the package is not served). One Realm is one file: a BSON
// document that holds, for each object type, an array of its objects, serialised by MongoDB.Bson.
// What a Write adds is saved to the file when the Write ends, so another Realm on the same file,
// in this process or another, reads it.
using System;
using System.IO;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace Realms
{
    public class Realm : IDisposable
    {
        private readonly string _path;
        private readonly BsonDocument _objects;

        private Realm(string path)
        {
            _path = path;
            _objects = File.Exists(path) ? BsonSerializer.Deserialize<BsonDocument>(File.ReadAllBytes(path)) : new BsonDocument();
        }

        public static Realm GetInstance(string path) => new Realm(path);

        public IQueryable<T> All<T>()
        {
            var objects = _objects.GetValue(typeof(T).Name, new BsonArray()).AsBsonArray;
            return objects.Select(o => BsonSerializer.Deserialize<T>(o.AsBsonDocument)).ToList().AsQueryable();
        }

        public void Add<T>(T obj)
        {
            if (!_objects.Contains(typeof(T).Name))
            {
                _objects.Add(typeof(T).Name, new BsonArray());
            }
            _objects[typeof(T).Name].AsBsonArray.Add(obj.ToBsonDocument());
        }

        public void Write(Action action)
        {
            action();
            File.WriteAllBytes(_path, _objects.ToBson());
        }

        public void Dispose()
        {
        }
    }
}
