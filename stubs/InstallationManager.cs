// Replacement for the product registry: a key is a folder and a value a file of that name
// holding its text, below PRODUCT_REGISTRY (else ProductRegistry beside the executable),
// one folder per installation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnifiedTools
{
    public class InstallationManager
    {
        /// <summary>
        /// The installations, in the order they are read.
        /// </summary>
        public enum InstallationEnum
        {
            Lleap,
            Simulator
        }

        public static InstallationManager Instance { get; } = new InstallationManager();

        private Dictionary<string, InstallationProductInfo> installations = new Dictionary<string, InstallationProductInfo>();

        public void Initialize()
        {
            var root = Environment.GetEnvironmentVariable("PRODUCT_REGISTRY");
            if (string.IsNullOrEmpty(root)) root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductRegistry");

            installations = Enum.GetNames(typeof(InstallationEnum)).ToDictionary(name => name, name => new InstallationProductInfo(Path.Combine(root, name)));
        }

        public InstallationProductInfo GetInstallation(string name) => installations[name];
    }

    public class InstallationProductInfo
    {
        private readonly string folder;

        public InstallationProductInfo(string folder)
        {
            this.folder = folder;
        }

        private string KeyFolder(string key) => Path.Combine(folder, Path.Combine(key.Split('\\')));

        public string[] GetProductRegistrySubKeys(string key)
        {
            var keyFolder = KeyFolder(key);
            if (!Directory.Exists(keyFolder)) return new string[0];

            return Directory.GetDirectories(keyFolder).Select(Path.GetFileName).OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public string GetProductRegistryEntry(string key, string name)
        {
            var file = Path.Combine(KeyFolder(key), name);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        public void SetProductRegistryEntry(string key, string name, string value, bool create)
        {
            if (create) Directory.CreateDirectory(KeyFolder(key));
            File.WriteAllText(Path.Combine(KeyFolder(key), name), value);
        }
    }
}
