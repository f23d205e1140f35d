using System.Xml.Linq;

namespace LocalStorage
{
    /// <summary>
    /// Представляє мігруємий елемент сховища
    /// </summary>
    class StorageMigrateDataItem
    {

        /// <summary>
        /// Ім'я даних
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Розділ даних
        /// </summary>
        public string Section { get; set; }

        /// <summary>
        /// Значення даних
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Створює новий екземпляр StorageMigrateDataItem
        /// </summary>
        /// <param name="el">Елемент для зчитування даних</param>
        public StorageMigrateDataItem(XElement el)
        {
            // An element without a "name" attribute gets an empty Name rather than null.
            var xAttribute = el.Attribute("name");
            Name = xAttribute != null ? xAttribute.Value : string.Empty;
            // Here Section is the element's own name. The other constructor uses the parent's name
            // instead.
            Section = el.Name.LocalName;
            // XElement.Value joins the text of all descendants, so nested elements are flattened
            // into one string.
            Value = el.Value;
        }

        /// <summary>
        /// Створює новий екземпляр StorageMigrateDataItem
        /// </summary>
        /// <param name="el">Елемент для зчитування даних</param>
        /// <param name="section">Розділ з якого був отриманий елемент</param>
        public StorageMigrateDataItem(XElement el, string section)
        {
            // Name is the element's tag and Section is supplied by the caller, normally the
            // parent's tag.
            Name = el.Name.LocalName;
            Section = section;
            Value = el.Value;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1}) => {2}", Name, Section, Value);
        }
    }
}
