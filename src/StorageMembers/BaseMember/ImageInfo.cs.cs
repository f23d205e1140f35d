namespace LocalStorage.StorageMembers.BaseMember
{
    /// <summary>
    /// Plain data with no change notification: edits to an item are not announced to bindings.
    /// </summary>
    public class ImageInfo
    {
        /// <summary>
        /// Ім'я зображення
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Ім'я файлу зображення
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Хеш файлу, що представляє зображення
        /// </summary>
        public string FileHash { get; set; }
    }
}
