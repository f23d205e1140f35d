using System.ComponentModel;
using Utilities.DataStructures;
using Utilities.ExtensionHelpers;

namespace LocalStorage.StorageMembers.BaseMember
{
    /// <summary>
    /// Представляє базовий учасник сховища
    /// </summary>
    public class BaseStorageMember: INotifyPropertyChanged
    {
        /// <summary>
        /// Ключ для блокування об'єкту
        /// </summary>
        private static object _locker = new object();

        /// <summary>
        /// Both keys and values are serialized into the store file, so stored values must be
        /// XML-serializable types.
        /// </summary>
        private SerializableDictionary<string, object> _properties = new SerializableDictionary<string, object>();
        public SerializableDictionary<string, object> Properties
        {
            get { return _properties; }
            set
            {
                _properties = value;
                NotifyPropertyChanged("Properties");
            }
        }

        /// <summary>
        /// Отримати значення
        /// </summary>
        /// <typeparam name="T">Тип результуючого значення</typeparam>
        /// <param name="key">Ключ для отримання значення</param>
        /// <returns>Значення</returns>
        public T GetValue<T>(string key) where T : class
        {
            return Properties.ValueFor<T>(key);

        }

        /// <summary>
        /// Повертає значення
        /// </summary>
        /// <typeparam name="T">Тип результуючого значення</typeparam>
        /// <param name="key">Ключ для отримання значення</param>
        /// <param name="value">Значення</param>
        /// <returns>Визначає чи було знайдено вказаний елемент у словнику при запиті</returns>
        public bool ValueFor<T>(string key, out T value) where T : class
        {
            return Properties.ValueFor(key, out value);
        }

        /// <summary>
        /// Повертає значення
        /// </summary>
        /// <typeparam name="T">Тип результуючого значення</typeparam>
        /// <param name="key">Ключ для отримання значення</param>
        /// <returns>Значення</returns>
        public T? Value<T>(string key) where T: struct
        {
            return Properties.Value<T>(key);
        }

        /// <summary>
        /// Встановити значення
        /// </summary>
        /// <param name="key">Ключ</param>
        /// <param name="value">Значення</param>
        public void SetValue(string key, object value)
        {
            // The lock object is static, so writes on every storage member, in any store, share
            // one lock. Reads are not locked.
            lock (_locker)
            {
                Properties.SetValue(key, value);
                // Handlers run while the lock is held, so a handler that writes from another
                // thread waits for this one.
                NotifyPropertyChanged("Properties");
            }
        }

        /// <summary>
        /// Видалити ключ
        /// </summary>
        /// <param name="key">Ключ</param>
        public void RemoveValue(string key)
        {
            lock (_locker)
            {
                // PropertyChanged is raised only when a key was actually removed. Removing an
                // absent key is silent.
                if (Properties.RemoveValue(key))
                    NotifyPropertyChanged("Properties");
            }
        }

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Подія при зміні будь якої властивості об'єкта. Використовується при привязці
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Сповіщення зміненої властивості об'єктів
        /// </summary>
        /// <param name="name">Назва властивості об'єкта</param>
        protected void NotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
