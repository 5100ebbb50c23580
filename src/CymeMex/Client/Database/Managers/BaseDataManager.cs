/*
 * Abstract base for data managers of items of type T. Subclasses implement listing, lookup by
 * surrogate key, save and delete, and reach the database through SQLDelegate, which reads
 * DatabaseManagerBehavior.Instance on every access.
 */
using System;
using System.Collections.Generic;

using SimpleSQL;

namespace CymeMex.Client.Database.Managers
{
    public abstract class BaseDataManager<T> : IDataManager<T>
    {
        public SimpleSQLManager SQLDelegate
        {
            get
            {
                return DatabaseManagerBehavior.Instance;
            }
        }

        public abstract List<T> GetAll();
        public abstract T GetBySurrogateKey(String uuid);
        public abstract void Save(T item);
        public abstract void Delete(T item);
    }
}
