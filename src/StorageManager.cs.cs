/*
 * Keeps one Storage object in step with an XML file in a fixed folder on the system drive.
 * Initialize creates the folder if needed and loads the file through Load. When the loaded Version
 * is below Storage.CurrentVersion, it runs MigrateVersionSettings and then Save. Load reads the
 * text through LoadXml and deserializes it; a missing or empty file yields a fresh default storage
 * that is written at once. Save serializes the current Storage property back over the file, and
 * assigning Storage raises PropertyChanged for bindings.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using log4net;
using System.ComponentModel;

namespace LocalStorage
{
    public class StorageManager : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// File name that FullStoragePath joins to StoragePath; Save, Load and
        /// MigrateVersionSettings all work on that joined path.
        /// </summary>
        private const string StorageName = "platezhka_storage.xml";
        /// <summary>
        /// Root of the system drive. For example, "C:\Windows\system32" gives
        /// "C:\Dispatcher\LocalStorage\". Where the system has no system directory (Linux), the
        /// root of the file system stands in: "/Dispatcher\LocalStorage\".
        /// </summary>
        public static readonly string StoragePath = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory) ?? "/", @"Dispatcher\LocalStorage\");
        public string FullStoragePath { get { return Path.Combine(StoragePath, StorageName); } }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(StorageManager));

        /// <summary>
        /// Backing field for Storage; it stays null until Initialize or the missing-file branch of
        /// Load assigns it.
        /// </summary>
        private Storage _storage;
       
		#region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Подія при зміні будь якої властивості об'єкта. Використовується при привязці
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Сповіщення зміненої властивості об'єктів
        /// </summary>
        /// <param name="name">Назва властивості об'єкта</param>
        private void NotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        public Storage Storage
        {
            get { return _storage; }
            set
            {
                // Reference comparison, so assigning the instance already held raises no event.
                // This happens when Initialize stores the object that Load has already set in its
                // missing-file branch.
                if (_storage == value)
                    return;

                _storage = value;
                NotifyPropertyChanged("Storage");
            }
        }

        public StorageManager()
        {

        }

        /// <summary>
        /// Проініціалізувати сховище
        /// </summary>
        /// <returns>Результат виконання</returns>
        public bool Initialize()
        {
            // Set when the file must be rewritten: after a version upgrade, or after a failure
            // replaced the storage with defaults.
            bool saveResult = false;

            if (!Directory.Exists(StoragePath))
            {
                var dir = Directory.CreateDirectory(StoragePath);
                dir.Attributes |= FileAttributes.Hidden | FileAttributes.System;
            }

            try
            {
                // Load catches its own read, parse and save errors and then returns a new Storage
                // with Version 0. With CurrentVersion 3, the check below treats that as an
                // upgrade, so the file gets rewritten.
                Storage = Load();

                if (Storage.Version < Storage.CurrentVersion)
                {
                    saveResult = true;
                    MigrateVersionSettings(Storage);
                }
            }
            catch (Exception ex)
            {
                // Reached if anything above throws, such as reading Version from a null result.
                // The storage is reset to defaults with the current version so that the finally
                // block saves a valid file.
                Logger.Error("Міграція сховища неуспішна. " + ex.Message, ex);
                SetDefaultStorage(Storage);
                saveResult = true;
            }
            finally
            {
                // Runs after the catch as well; because Save rethrows, a write failure here
                // propagates out of Initialize.
                if (saveResult)
                    Save();
            }

            return true;
        }

        /// <summary>
        /// Зберегти сховище
        /// </summary>
        public void Save()
        {
            try
            {
                if (!Directory.Exists(StoragePath))
                {
                    var dir = Directory.CreateDirectory(StoragePath);
                    dir.Attributes |= FileAttributes.Hidden | FileAttributes.System;
                }

                var ser = new XmlSerializer(typeof (Storage));
                
                // Append is false, so the file is truncated and fully rewritten. The serializer
                // writes to the underlying stream directly rather than through the writer.
                using (var w = new StreamWriter(FullStoragePath, false, new UTF8Encoding(false)))
                {
                    ser.Serialize(w.BaseStream, Storage);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                // Logs only the message, then rethrows so that Load or Initialize sees the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// Завантажити сховище
        /// </summary>
        /// <returns>Завантажене сховище</returns>
        public Storage Load()
        {
            var ser = new XmlSerializer(typeof(Storage));

            try
            {
                if (System.IO.File.Exists(FullStoragePath))
                {
                    string storageXmlStr = LoadXml(FullStoragePath);

                    // A missing file, or one holding only whitespace, falls through to the
                    // create-new branch below.
                    if (!string.IsNullOrEmpty(storageXmlStr))
                        using (var r = new StringReader(storageXmlStr))
                        {
                            return ser.Deserialize(r) as Storage;
                        }

                }

                Logger.Warn("Сховища не знайдено, створюємо нове..");
                // This raises PropertyChanged once. SetDefaultStorage then replaces the object
                // again with one whose Version equals CurrentVersion, and that one is saved and
                // returned.
                Storage = new Storage();

                SetDefaultStorage(Storage);

                Save();

                Logger.Warn("Створено нове сховище.");

                return Storage;
            }
            catch (Exception ex)
            {
                // A corrupt file ends here and returns an unsaved Storage with Version 0.
                // Initialize then runs the migration, which fails to parse the same file, resets
                // to defaults and saves over it.
                Logger.Error("Помилка під час завантаження сховища " + ex.Message, ex);
            }
            return new Storage();
        }

        /// <summary>
        /// Завантажує Xml-документ, усуваючи блокування Xml.Linq 
        /// </summary>
        /// <param name="path">Шлях до файла</param>
        private string LoadXml(string path)
        {
            // FileShare.ReadWrite lets the file be read while another handle holds it open for
            // writing. Trim makes a whitespace-only file count as empty.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var sr = new StreamReader(fs))
                    return sr.ReadToEnd().Trim();
        }

        /// <summary>
        /// Переводимо дані зі старого сховища в новий
        /// </summary>
        /// <param name="newSetting">Поточні дані</param>
        private void MigrateVersionSettings(Storage newSetting)
        {
            Logger.InfoFormat("Міграція версії сховища: {0}ver. => {1}ver.", newSetting.Version, Storage.CurrentVersion);

            try
            {
                // Re-reads the file and checks only its root element name; a parse error jumps to
                // the catch, which resets the storage to defaults.
                if (XElement.Parse(LoadXml(FullStoragePath)).Name != "Storage")
                {
                    Logger.Info("Поточне сховище має некоретний формат. Міграція зупинена.");

                    return;
                }

                // Here Storage is the instance property, while CurrentVersion is the static member
                // of the type.
                Storage.Version = Storage.CurrentVersion;

                Logger.Info("Міграція сховища виконана успішно.");
            }
            catch (Exception ex)
            {
                Logger.Info("Міграція невдала.", ex);
                SetDefaultStorage(newSetting);
            }
            finally
            {
                // Runs on every path, including the early return for a wrong root name, so a
                // non-null argument ends up stamped with the current version.
                if (newSetting != null)
                    newSetting.Version = Storage.CurrentVersion;
            }

        }

        /// <summary>
        /// Публікуємо всі його елементи
        /// </summary>
        /// <param name="element">Елемент для публікації</param>
        /// <returns>Всі елементи з переданного елементу</returns>
        private List<StorageMigrateDataItem> GetElements(XElement element)
        {
            // Collects the direct children first, each tagged with this element's local name as
            // its section, then all deeper descendants found recursively. For <A><B><C/></B></A>
            // called on A, it gives B (section A) and then C (section B).
            var result = new List<StorageMigrateDataItem>();

            if (element.HasElements)
            {
                result.AddRange(element.Elements().Select(o => new StorageMigrateDataItem(o, element.Name.LocalName)));

                result.AddRange(element.Elements().Select(e => GetElements(e)).SelectMany(e => e));
               
            }

            return result;
        }

        /// <summary>
        /// Встановити стандартне сховище
        /// </summary>
        /// <param name="storage">Об'єкт </param>
        private void SetDefaultStorage(Storage storage)
        {
            // Builds a new object whose Version equals CurrentVersion and assigns it to the
            // Storage property; since the instance differs, PropertyChanged fires.
            Storage = new Storage { Version = Storage.CurrentVersion };
        }

        public void Dispose()
        {
        }

        ~StorageManager()
        {
            Dispose();
        }

    }
}
