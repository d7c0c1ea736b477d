/*
 * Stores and loads save games as XML in a per-platform save folder. WriteSaveGame first serializes
 * into a "_temp" file, and only then deletes the old save and renames the temp file over it. That
 * way, a failed serialization leaves the previous save in place. LoadSaveGame returns null when
 * the file is missing or cannot be read or parsed, so callers must handle null.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System;
using System.Text;

public class SaveGameManager 
{	
    public static void WriteSaveGame(ISaveGame _data, string _fileName)
    {
        string tempSaveName = GetPath (_fileName + "_temp");
        string saveName = GetPath(_fileName);
		
		FileStream file = null;
        try
        {
            // FileMode.Create truncates a temp file left over from an earlier attempt.
            file = new FileStream(tempSaveName, FileMode.Create);
        }
        catch (System.Exception ex)
        {
			Debug.LogWarning ("count not create savegame filestream: " + tempSaveName + "  exception: " + ex);
            return;
        }
		
		try
		{
            // The runtime type is serialized, so LoadSaveGame must be given that same concrete
            // type to read it back.
            XmlSerializer serializer = new XmlSerializer(_data.GetType());

            XmlWriterSettings settings = new XmlWriterSettings();
            // With CloseOutput set, writer.Close also closes the file stream. The output is
            // tab-indented UTF-8 without a byte order mark.
            settings.CloseOutput = true;
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.Encoding = new UTF8Encoding(false);
			
			XmlWriter writer = XmlWriter.Create(file, settings);
			
			serializer.Serialize (writer, _data);
			writer.Flush();
            writer.Close();
		}
		catch (System.Exception ex) 
		{
			Debug.LogWarning ("savegame saving error: " + tempSaveName + "  exception: " + ex);
            file.Close();
            return;
		}

        try
        {
            // The writer has usually closed the stream already; closing it again has no effect.
            file.Close();
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("could not close filestream: " + tempSaveName + "  exception: " + ex);
        }

        try
        {
            // File.Delete does nothing when no save exists yet, so a first save goes straight to
            // the rename.
            File.Delete(saveName);
        }
        catch (IOException ex)
        {
            Debug.LogError("error deleting savegame file: " + ex);
        }

        try
        {
            File.Move(tempSaveName, saveName);
        }
        catch (IOException ex)
        {
            Debug.LogError("error renaming savegame file: " + ex);
        }
    }
	
	public static ISaveGame LoadSaveGame(string fileName, System.Type type)
	{
		ISaveGame loadedData = null;
		try
		{
            string saveName = GetPath(fileName);

            // If the file doesn't exist, return
            if (!File.Exists(saveName))
            {
                Debug.LogWarning("savegame file does not exist: " + saveName);
                return null;
            }
			
			XmlSerializer serializer = new XmlSerializer(type);
			FileStream file = new FileStream(saveName, FileMode.Open);
			using(file) 
			{
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // A null resolver keeps the reader from fetching external DTDs or entities.
                readerSettings.XmlResolver = null;
                using(XmlReader reader = XmlReader.Create(file, readerSettings))
                {
                    loadedData = (ISaveGame)serializer.Deserialize(reader);
                }
            }
		} 
		catch (System.Exception ex) 
		{
			Debug.LogWarning ("savegame loading error: " + GetPath(fileName) + "  exception: " + ex);
		}
		
		return loadedData;
	}

	public static bool DoesFileExist(string fileName)
	{
		return File.Exists(GetPath(fileName));
	}
	
	public static void DeleteSaveGame(string fileName)
	{
		File.Delete(GetPath(fileName));
	}
	
	private static string GetPath(string fileName)
	{
		string path;
		
		// The folder is a Savegames folder beside Assets in the editor and persistentDataPath
		// elsewhere, matching NewsSystem.GetPath.
		if(Application.isEditor)
		{
			path = Application.dataPath + "/../Savegames";
		}
		else
		{
			path = Application.persistentDataPath;
		}
		
		return path + "/" + fileName;
	}
}
