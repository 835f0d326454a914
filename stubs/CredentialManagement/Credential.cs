// Stand-in for the Windows credential store package CredentialManagement, which no registry here
// serves. It keeps each target's user name and password in a file of that target's own under the
// user's local application data folder, with only the members that the program calls.
using System.Text.Json;

namespace CredentialManagement
{
    public enum PersistanceType
    {
        LocalComputer
    }

    public class Credential
    {
        public string Target { get; set; } = "";
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
        public PersistanceType PersistanceType { get; set; }

        private string StorePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CredentialManagement", Uri.EscapeDataString(Target));

        public bool Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath)!);
            File.WriteAllText(StorePath, JsonSerializer.Serialize(new[] { Username, Password }));
            return true;
        }

        public bool Load()
        {
            if (!File.Exists(StorePath))
            {
                return false;
            }
            string[] entry = JsonSerializer.Deserialize<string[]>(File.ReadAllText(StorePath))!;
            Username = entry[0];
            Password = entry[1];
            return true;
        }

        public bool Delete()
        {
            if (!File.Exists(StorePath))
            {
                return false;
            }
            File.Delete(StorePath);
            return true;
        }
    }
}
