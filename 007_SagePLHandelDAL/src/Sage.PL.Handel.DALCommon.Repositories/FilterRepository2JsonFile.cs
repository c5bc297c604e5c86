/*
 * Keeps a list of filters of type T in a UTF-8 JSON file in the process's current directory, with
 * the file named after T's type name. The constructor and each GetFilters call reload the list
 * from the file. CreateFilter and DeleteFilter change the list in memory and then rewrite the
 * whole file. Filters are matched only by Name, using ordinal string.Equals.
 */
namespace Sage.PL.Handel.DALCommon.Repositories
{
    using Newtonsoft.Json;
    using Sage.PL.App.Interfaces.Repositories;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Repozitorium zapisu filtrów w plikach JSON.
    /// </summary>
    public class FilterRepository2JsonFile<T> : IFilterRepository<T>, IFilterNavigator<T> where T : App.Interfaces.Navigation.IFilter
    {
        /// <summary>
        /// Nazwa pliku bazowego (filtr o domyślnych parametrach)
        /// </summary>
        string BaseFilterFileName;

        /// <summary>
        /// Lista filtrów z pliku
        /// </summary>
        List<T> filterList;

        public FilterRepository2JsonFile()
        {
            // For a T named ContractorsFilter this gives ContractorsFilter.json.
            BaseFilterFileName = string.Format("{0}.json", typeof(T).Name);
            filterList = new List<T>();

            LoadData();
        }

        public IEnumerable<T> GetFilters()
        {
            LoadData();

            return filterList;
        }

        public void CreateFilter(T filter)
        {
            // The duplicate check runs against the list as it was last loaded; on a clash the
            // exception leaves both the list and the file unchanged.
            if (filterList.Any(f => string.Equals(f.Name, filter.Name)))
                throw new Exception(string.Format("Filtr o nazwie '{0}' już istnieje.", filter.Name));

            filterList.Add(filter);

            SaveData();
        }

        public void DeleteFilter(T contractorsFilter)
        {
            // Matching is by Name, so a different instance with the same name still removes the
            // stored one, and an unknown name writes nothing.
            var storedFilter = filterList.FirstOrDefault(f => string.Equals(f.Name, contractorsFilter.Name));
            if (storedFilter != null)
            {
                filterList.Remove(storedFilter);
                SaveData();
            }
        }


        #region Metody prywatne


        /// <summary>
        /// Ładuje dane z pliku do obiektu w postaci tablicy list
        /// </summary>
        private void LoadData()
        {
            // OpenOrCreate makes an empty file when none exists; empty text deserializes to null,
            // so the current list is kept rather than replaced.
            using (FileStream fileStream = File.Open(Directory.GetCurrentDirectory() + "\\" + BaseFilterFileName, FileMode.OpenOrCreate))
            using (TextReader txtReader = new StreamReader(fileStream, Encoding.UTF8))
            {
                var storageTable = JsonConvert.DeserializeObject<List<T>>(txtReader.ReadToEnd());

                if (storageTable != null)
                    this.filterList = new List<T>(storageTable);
            }
        }

        /// <summary>
        /// Zapisuje dane do pliku z obiektu w postaci tablicy list
        /// </summary>
        private void SaveData()
        {
            // With append set to false the file is truncated, so the whole list is written each
            // time.
            using (TextWriter txtWriter = new StreamWriter(Directory.GetCurrentDirectory() + "\\" + BaseFilterFileName, false, Encoding.UTF8))
                txtWriter.Write(JsonConvert.SerializeObject(filterList));
        }       

        #endregion Metody prywatne
    }
}
