/*
 * Sets up log4net's basic console logging for the entry assembly, then opens the store through
 * StorageManager and prints its path and version. It reads LastExitCode from the AfterStart
 * member, writes back one more than it and saves before the manager is disposed.
 */
using System;
using System.Reflection;
using log4net;
using log4net.Config;
using LocalStorage;
using LocalStorage.StorageMembers.Hrlpers;

namespace Example
{
    /// <summary>
    /// The calling program's part: opens the store, shows the last LastExitCode and stores the next.
    /// </summary>
    class Program
    {
        static void Main()
        {
            BasicConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()));

            using (var manager = new StorageManager())
            {
                manager.Initialize();
                Console.WriteLine("Store: {0}, Version {1}", manager.FullStoragePath, manager.Storage.Version);

                int? lastExitCode = manager.Storage.AfterStart.Value<int>(StorageKeys.LastExitCode);
                Console.WriteLine("LastExitCode: {0}", lastExitCode.HasValue ? lastExitCode.ToString() : "none");

                // A missing value counts as 0, so the first run stores 1 and each later run adds
                // one to what the previous run saved.
                manager.Storage.AfterStart.SetValue(StorageKeys.LastExitCode, (lastExitCode ?? 0) + 1);
                manager.Save();
            }
        }
    }
}
