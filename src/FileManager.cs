using System.IO;

/// <summary>
/// Text files by name inside a folder.
/// </summary>
public class FileManager
{
    public static void SaveData(string data, string path, string name)
    {
        File.WriteAllText(Path.Combine(path, name), data);
    }

    public static string LoadData(string path, string name)
    {
        return File.ReadAllText(Path.Combine(path, name));
    }

    public static bool CheckIfFileExistsInPath(string path, string name)
    {
        return File.Exists(Path.Combine(path, name));
    }

    public static void Delete(string path, string name)
    {
        File.Delete(Path.Combine(path, name));
    }
}
