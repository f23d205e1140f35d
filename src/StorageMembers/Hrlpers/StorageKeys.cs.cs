namespace LocalStorage.StorageMembers.Hrlpers
{
    /// <summary>
    /// Програмні ключі, для зчитування значень з сховищ
    /// </summary>
    public static class StorageKeys
    {
        /// <summary>
        /// Остання кількість ініціацій зчитування
        /// </summary>
        public const string LastExitCode = "LastExitCode";

        /// <summary>
        /// Час останнього збереги налаштуввання
        /// </summary>
        public const string LastBackupSettingsTime = "LastBackupSettingsTime";

        /// <summary>
        /// Бекапування налаштуввання
        /// </summary>
        public const string SettingsBackup = "SettingsBackup";
    }
}
