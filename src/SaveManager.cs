/*
 * Saves and loads objects of any type as JSON files in the application's persistent data folder,
 * handing the file reads and writes to FileManager.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

public class SaveManager
{
    public static void Save<T>(T save, string saveName)
    {
        //Create persistent data directory if not exist.
        if (!Directory.Exists(Application.persistentDataPath))
        {
            Directory.CreateDirectory(Application.persistentDataPath);
        }

        string _save = JsonConvert.SerializeObject(save);
        FileManager.SaveData(_save, Application.persistentDataPath, saveName);
    }

    /// <summary>
    /// A missing file yields a new default T instead of an error, which is why T needs a
    /// parameterless constructor.
    /// </summary>
    public static T Load<T>(string saveName) where T : new()
    {
        if (FileExist(saveName))
        {
            string save = FileManager.LoadData(Application.persistentDataPath, saveName);
            return JsonConvert.DeserializeObject<T>(save);
        }
        return new T();
    }

    public static bool FileExist(string saveName)
    {
        return FileManager.CheckIfFileExistsInPath(Application.persistentDataPath, saveName);
    }

    public static void Delete(string path)
    {
        FileManager.Delete(Application.persistentDataPath, path);
    }
}
