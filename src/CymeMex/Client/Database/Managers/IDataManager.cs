/*
 * Declares per-type load-all, key lookup, save and delete operations backed by a SimpleSQL
 * manager.
 */
using System.Collections.Generic;
using SimpleSQL;
using CymeMex.Models.v1;

namespace CymeMex.Client.Database.Managers
{
	interface IDataManager<T>
	{
		SimpleSQLManager SQLDelegate { get; }

		List<T> GetAll();
		T GetBySurrogateKey(string uuid);
		void Save(T item);
		void Delete(T item);
	}
}
