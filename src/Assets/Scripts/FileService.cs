/*
 * Reads and writes game data as files: JSON saves of a star system and of user settings under
 * Application.persistentDataPath, read-only JSON tables loaded from Unity Resources, and an XML
 * error log. Methods that use persistentDataPath build their path from the _fileName field. That
 * name must therefore be set, by the constructor or by the settings methods, before they are
 * called. Most methods let exceptions reach the caller; Save and BackUpDataFile log them instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SqlAdapter;
using UnityEngine;

public class FileService
{
    #region variables

    /// <summary>
    /// File name relative to persistentDataPath. The settings methods replace it, so later calls on
    /// the same instance use the settings file.
    /// </summary>
    private string _fileName;

    #endregion

    #region constructors

    public FileService()
    {
    }

    public FileService(string fileName)
    {
        _fileName = fileName;
    }

    #endregion

    #region functions

    /// <summary>
    /// Serializes obj with Newtonsoft.Json and writes it to _fileName, replacing the file. If
    /// serialization throws, the error is logged and the empty string is still written, because the
    /// write sits in finally. A failed write is only logged.
    /// </summary>
    public void Save<T>(string key, T obj, string callerFunctionName)
    {
        string json = string.Empty;
        try
        {
            json = JsonConvert.SerializeObject(obj);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        finally
        {
            try
            {
                File.WriteAllText(Path.Combine(Application.persistentDataPath, _fileName), json);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// Reads the system save as text, removes every occurrence of the character tested below, and
    /// deserializes one StarSystem. A missing file or bad JSON throws to the caller.
    /// </summary>
    public StarSystem LoadSavedSystemData()
    {
        StarSystem store = new StarSystem();
        string json = File.ReadAllText(Path.Combine(Application.persistentDataPath, _fileName));
        if (json.Contains('�'))
        {
            json = json.Replace("�", string.Empty);
        }
        store = JsonConvert.DeserializeObject<StarSystem>(json);
        return store;
    }

    /// <summary>
    /// Copies the data file to a name with "BackUp" inserted before ".json", so Save.json becomes
    /// SaveBackUp.json. File.Copy does not overwrite, so when the backup already exists the catch
    /// deletes it and copies again. A second failure is logged.
    /// </summary>
    public void BackUpDataFile()
    {
        try
        {
            File.Copy(Path.Combine(Application.persistentDataPath, _fileName), Path.Combine(Application.persistentDataPath, _fileName.Replace(".json", "BackUp.json")));
        }
        catch
        {
            try
            {
                File.Delete(Path.Combine(Application.persistentDataPath, _fileName.Replace(".json", "BackUp.json")));
                File.Copy(Path.Combine(Application.persistentDataPath, _fileName), Path.Combine(Application.persistentDataPath, _fileName.Replace(".json", "BackUp.json")));
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }
    /// <summary>
    /// The one-element list and Select return the same object. systemsData is therefore written as
    /// a single JSON object, not an array, to _fileName.
    /// </summary>
    public void SaveSystemData(StarSystem systemsData, string callerFunctionName)
    {
        List<StarSystem> list = new List<StarSystem>();
        list.Add(systemsData);
        var listOfRegions = list.Select(s => s).ToList();
        Save(null, listOfRegions[0], callerFunctionName);
    }

    /// <summary>
    /// Switches this instance to UserSettingsData.json before reading. The same cleanup and
    /// deserialization as for the system save then apply to the settings file.
    /// </summary>
    public UserSettings LoadUserSettingsData()
    {
        _fileName = "UserSettingsData.json";
        UserSettings store = new UserSettings();
        string json = File.ReadAllText(Path.Combine(Application.persistentDataPath, _fileName));
        if (json.Contains('�'))
        {
            json = json.Replace("�", string.Empty);
        }
        store = JsonConvert.DeserializeObject<UserSettings>(json);
        return store;
    }

    /// <summary>
    /// Sets the file name before Save, so settings go to UserSettingsData.json whatever name the
    /// constructor was given.
    /// </summary>
    public void SaveUserSettingsData(UserSettings data)
    {
        _fileName = "UserSettingsData.json";
        Save(null, data, "StorageHelper.SaveUserSettingsData");
    }

    /// <summary>
    /// Resource paths are relative to a Resources folder and have no extension. If the asset is
    /// absent, Resources.Load returns null and reading .text throws.
    /// </summary>
    public Dictionary<string, string> LoadTextDictionary(string fileName)
    {
        Dictionary<string,string> textDictionary = new Dictionary<string, string>();
        TextAsset binAsset = (TextAsset)Resources.Load("Text/" + fileName);
        textDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(binAsset.text);
        return textDictionary;
    }

    public List<Item> LoadItemsData(string fileName)
    {
        List<Item> items = new List<Item>();
        TextAsset binAsset = (TextAsset)Resources.Load("Data/Items/" + fileName);
        items = JsonConvert.DeserializeObject<List<Item>>(binAsset.text);
        return items;
    }

    public List<StarSystem> LoadSystemsData()
    {
        List<StarSystem> systems = new List<StarSystem>();
        TextAsset binAsset = (TextAsset)Resources.Load("Data/Map/SystemsData");
        systems = JsonConvert.DeserializeObject<List<StarSystem>>(binAsset.text);
        return systems;
    }

    public List<Instance> LoadInstanceData(int systemNumber)
    {
        List<Instance> instances = new List<Instance>();
        // Each system has its own asset; system 4 reads Data/Map/System_4_Data.
        TextAsset binAsset = (TextAsset)Resources.Load("Data/Map/System_" + systemNumber + "_Data");
        instances = JsonConvert.DeserializeObject<List<Instance>>(binAsset.text);
        return instances;
    }

    public List<SystemsRefLine> LoadSystemRefLinesData()
    {
        List<SystemsRefLine> lines = new List<SystemsRefLine>();
        TextAsset binAsset = (TextAsset)Resources.Load("Data/Map/ConstellationsData");
        lines = JsonConvert.DeserializeObject<List<SystemsRefLine>>(binAsset.text);
        return lines;
    }

    public List<Station> LoadStationsData()
    {
        List<Station> stations = new List<Station>();
        TextAsset binAsset = (TextAsset)Resources.Load("Data/Map/StationsData");
        stations = JsonConvert.DeserializeObject<List<Station>>(binAsset.text);
        return stations;
    }

    /// <summary>
    /// Reads the error log from _fileName as an XML-serialized List&lt;string&gt;. DTD processing
    /// is prohibited and no resolver is set. Disposing the reader also closes the file stream.
    /// </summary>
    public List<string> LoadErrorLog()
    {
        var res = new List<string>();
        TextReader textReader = null;
        try
        {
            var fileStream = File.Open(Path.Combine(Application.persistentDataPath, _fileName), FileMode.Open);
            textReader = new StreamReader(fileStream);
            var xSerializer = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
            var xmlSettings = new System.Xml.XmlReaderSettings
            {
                DtdProcessing = System.Xml.DtdProcessing.Prohibit,
                XmlResolver = null
            };
            using (var xmlReader = System.Xml.XmlReader.Create(textReader, xmlSettings))
            {
                res = (List<string>)xSerializer.Deserialize(xmlReader);
            }
        }
        finally
        {
            textReader?.Dispose();
        }
        return res;
    }

    /// <summary>
    /// File.Create replaces any existing log. The whole list is then written as XML in the format
    /// LoadErrorLog reads.
    /// </summary>
    public void SaveErrorLog(List<string> data)
    {
        TextWriter textWriter = null;
        try
        {
            var fileStream = File.Create(Path.Combine(Application.persistentDataPath, _fileName));
            textWriter = new StreamWriter(fileStream);
            var xSerializer = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
            xSerializer.Serialize(textWriter, data);
        }
        finally
        {
            textWriter?.Dispose();
        }
    }

    #endregion
}
