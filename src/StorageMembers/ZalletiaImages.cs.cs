/*
 * Storage section that keeps a list of image records and the time of the next update, besides the
 * inherited key-value properties. Replacing either of these raises PropertyChanged with its name.
 */
using System;
using System.Collections.Generic;
using LocalStorage.StorageMembers.BaseMember;

namespace LocalStorage.StorageMembers
{
    public class ZalletiaImages : BaseStorageMember
    {
        private List<ImageInfo> _images = new List<ImageInfo>();
        public List<ImageInfo> Images
        {
            get { return _images; }
            set
            {
                // Only replacing the whole list raises the event; adding to it or removing from it
                // does not.
                _images = value;
                NotifyPropertyChanged("Images");
            }
        }

        /// <summary>
        /// Необхідний час наступного оновлення
        /// </summary>
        private DateTime _nextUpdateTime;
        public DateTime NextUpdateTime
        {
            get { return _nextUpdateTime; }
            set
            {
                _nextUpdateTime = value;
                NotifyPropertyChanged("NextUpdateTime");
            }
        }
    }
}
