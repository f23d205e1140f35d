using System.ComponentModel;
using System.Xml.Serialization;
using LocalStorage.StorageMembers;

namespace LocalStorage
{
    /// <summary>
    /// The root name must stay "Storage": the migration step checks the parsed root element against
    /// this exact name.
    /// </summary>
    [XmlRoot(ElementName = "Storage")]
    [XmlInclude(typeof(AfterStart)), XmlInclude(typeof(Settings)), XmlInclude(typeof(ZalletiaImages))]
    public class Storage : INotifyPropertyChanged
    {
        /// <summary>
        /// Поточна версія сховища
        /// </summary>
        public static int CurrentVersion { get; set; } = 3;

        /// <summary>
        /// Версія сховища
        /// </summary>
        public int Version { get; set; } = 0;

        /// <summary>
        /// Всі об'єкти AfterStart
        /// </summary>
        private AfterStart _afterStart = new AfterStart();

        public AfterStart AfterStart
        {
            get { return _afterStart; }
            // This raises PropertyChanged on every assignment, even when the same instance is set
            // again.
            set
            {
                _afterStart = value;
                NotifyPropertyChanged("AfterStart");
            }
        }

        /// <summary>
        /// Всі об'єкти Settings
        /// </summary>
        private Settings _settings = new Settings();

        public Settings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                NotifyPropertyChanged("Settings");
            }
        }

        /// <summary>
        /// Всі об'єкти ZalletiaImages
        /// </summary>
        private ZalletiaImages _zalletiaImages = new ZalletiaImages();

        public ZalletiaImages ZalletiaImages
        {
            get { return _zalletiaImages; }
            set
            {
                _zalletiaImages = value;
                NotifyPropertyChanged("ZalletiaImages");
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
		private void NotifyPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}

		#endregion
    }
}
