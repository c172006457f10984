/*
 * Stores save games and settings as files in Application.persistentDataPath. A save file holds
 * encrypted metadata, then an encrypted separator pattern, then the encrypted game data, and
 * loading finds that separator to split the parts back out. DoLoadProfile lists the save files,
 * optionally keeps only the newest, and reads each file's metadata and the first settings file
 * before handing the profile to ProfileLoaded. The same EncryptorDecryptor.EncryptDecrypt call
 * encodes on save and decodes on load. Each operation finishes synchronously before its callback
 * runs.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveGameWriter_PC : BaseSaveGameWriter
{
    #region Constants

    private const string m_saveFileExtension = ".efom";
    private const string m_settingsFileExtension = ".efomsettings";
    private const bool m_encryptSaveFile = true;

    #endregion


    #region Fields

    /// <summary>
    /// Holds the separator in its encoded form, because it is compared against raw file bytes that
    /// have not been decoded.
    /// </summary>
    private byte[] m_metaDataSeparatorPattern;

    #endregion


    #region Constructors

    public SaveGameWriter_PC()
    {
        m_metaDataSeparatorPattern = System.Text.Encoding.ASCII.GetBytes("#MetaSeparator#");
        // Metadata, data and this pattern are each encoded on their own. As a result, the pattern
        // Combine writes is byte-for-byte the one FindSeparatorPosition searches for.
        m_metaDataSeparatorPattern = EncryptorDecryptor.EncryptDecrypt(m_metaDataSeparatorPattern);
    }

    #endregion


    #region Loading

    protected override void DoLoadProfile(int maxSaveSlots)
    {
        string profileName = GameManager.SocialManager.ProfileName;

        DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath);
        FileInfo[] info = directory.GetFiles("*" + m_saveFileExtension);

        // Get all save files
        List<FileInfo> saveFiles = new List<FileInfo>();
        for (int i = 0; i < info.Length; i++)
        {
            saveFiles.Add(info[i]);
        }

        // Only take the X number of most recent if a maximum save file number has been set
        if (maxSaveSlots > 0 && maxSaveSlots < saveFiles.Count)
        {
            // Sorts newest first by UTC write time, then drops the tail: with 5 files and
            // maxSaveSlots 3, the two oldest are removed. When maxSaveSlots is 0 or less, or at
            // least the file count, all files are kept in the order GetFiles returned them.
            saveFiles.Sort((FileInfo x, FileInfo y) => y.LastWriteTimeUtc.CompareTo(x.LastWriteTimeUtc));
            saveFiles.RemoveRange(maxSaveSlots, saveFiles.Count - maxSaveSlots);
        }

        SaveProfileInfo saveProfileInfo = new SaveProfileInfo(profileName);

        // Register all save files we have obtained
        for (int i = 0; i < saveFiles.Count; i++)
        {
            FileInfo file = saveFiles[i];

            SaveFileInfo saveFileInfo = null;
            // Registers the save under its file name without the extension. GetSavePath later
            // joins that same name back with .efom.
            saveFileInfo = saveProfileInfo.RegisterSave(Path.GetFileNameWithoutExtension(file.Name), file.LastWriteTimeUtc);

            // Reads the whole file again to pull out and decode its metadata. A file with no
            // separator yields null metadata.
            saveFileInfo.SetMetaData(LoadMetaData(saveFileInfo.m_name));
        }

        // Get settings file (only need the first of them)
        FileInfo[] settingsInfo = directory.GetFiles("*" + m_settingsFileExtension);
        if (settingsInfo.Length >= 1)
        {
            // Only the first settings file GetFiles returns is loaded; any others are ignored.
            string name = Path.GetFileNameWithoutExtension(settingsInfo[0].Name);
            saveProfileInfo.SetSettingsData(LoadSettingsData(name), name);
        }

        ProfileLoaded(saveProfileInfo);
    }

    public override void SaveGame(byte[] data, byte[] metaData, SaveFileInfo saveFile, System.Action saveGameComplete)
    {
        data = Encrypt(data);
        metaData = Encrypt(metaData);

        data = Combine(data, metaData);

        string savePath = GetSavePath(saveFile.m_name, m_saveFileExtension);
        File.WriteAllBytes(savePath, data);

        // Invoked only after WriteAllBytes returns. An exception from the write propagates, and
        // the callback never runs.
        saveGameComplete.Invoke();
    }

    public override void SaveSettings(byte[] data, SaveProfileInfo profile, System.Action saveSettingsComplete)
    {
        data = Encrypt(data);

        string savePath = GetSavePath(profile.SettingsSaveName, m_settingsFileExtension);
        File.WriteAllBytes(savePath, data);

        saveSettingsComplete.Invoke();
    }

    public override void LoadGame(SaveFileInfo saveFile, System.Action<byte[]> loadGameComplete)
    {
        byte[] data = ReadBytesFromSaveFile(saveFile.m_name, m_saveFileExtension);

        // Meta data is saved but is separated from the real data
        data = SeparateIntoData(data);

        // We then need to decrypt the data since we loaded it encrypted
        if (saveFile.HasMetaData)
        {
            // Decoding depends on saveFile.HasMetaData. When it is false, the bytes reach
            // loadGameComplete exactly as SeparateIntoData left them.
            data = EncryptorDecryptor.EncryptDecrypt(data);
        }

        loadGameComplete(data);
    }

    private byte[] ReadBytesFromSaveFile(string name, string extension)
    {
        string path = GetSavePath(name, extension);
        return File.ReadAllBytes(path);
    }

    #endregion


    #region Utility

    private string GetSavePath(string name, string extension)
    {
        return Application.persistentDataPath + "/" + name + extension;
    }

    /// <summary>
    /// The layout is metadata, then pattern, then data. With 10 bytes of metadata, a P-byte pattern
    /// and 100 bytes of data, the pattern starts at index 10 and the data at 10 + P, for a total of
    /// 110 + P.
    /// </summary>
    private byte[] Combine(byte[] data, byte[] metaData)
    {
        // Combine meta data and data into one byte array
        byte[] withSeparator = new byte[metaData.Length + m_metaDataSeparatorPattern.Length + data.Length];
        System.Buffer.BlockCopy(metaData, 0, withSeparator, 0, metaData.Length);
        System.Buffer.BlockCopy(m_metaDataSeparatorPattern, 0, withSeparator, metaData.Length, m_metaDataSeparatorPattern.Length);
        System.Buffer.BlockCopy(data, 0, withSeparator, metaData.Length + m_metaDataSeparatorPattern.Length, data.Length);

        return withSeparator;
    }

    private byte[] LoadSettingsData(string name)
    {
        byte[] data = ReadBytesFromSaveFile(name, m_settingsFileExtension);
        // Named Encrypt, but here it decodes the settings bytes read from disk.
        return Encrypt(data);
    }

    private byte[] LoadMetaData(string name)
    {
        byte[] data = ReadBytesFromSaveFile(name, m_saveFileExtension);

        data = SeparateIntoMeta(data);
        return Encrypt(data);
    }

    private byte[] Encrypt(byte[] data)
    {
        if (data != null)
        {
            data = EncryptorDecryptor.EncryptDecrypt(data);
            return data;
        }

        return null;
    }

    private byte[] SeparateIntoMeta(byte[] input)
    {
        // Find separator
        int separatorPosition = FindSeparatorPosition(input);

        if (separatorPosition >= 0)
        {
            // Separate into meta data
            byte[] output = new byte[separatorPosition];

            // Copies bytes 0 to separatorPosition - 1. A separator at index 0 yields an empty
            // metadata array.
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = input[i];
            }

            return output;
        }
        return null;
    }

    private byte[] SeparateIntoData(byte[] input)
    {
        // Find separator
        int separatorPosition = FindSeparatorPosition(input);

        if (separatorPosition >= 0)
        {
            // Data length is the total minus the metadata minus the pattern: 110 + P bytes with
            // the separator at 10 gives 100.
            byte[] output = new byte[input.Length - separatorPosition - m_metaDataSeparatorPattern.Length];

            for (int i = 0; i < output.Length; i++)
            {
                output[i] = input[i + separatorPosition + m_metaDataSeparatorPattern.Length];
            }

            return output;
        }

        // With no separator, the whole input is treated as data.
        return input;
    }

    private int FindSeparatorPosition(byte[] input)
    {
        if (input.Length >= m_metaDataSeparatorPattern.Length)
        {
            // Returns the first index where the full pattern matches. Input shorter than the
            // pattern returns -1 without scanning.
            for (int i = 0; i < input.Length; i++)
            {
                bool contains = IsMatch(input, i, m_metaDataSeparatorPattern);
                if (contains)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    private static bool IsMatch(byte[] array, int position, byte[] pattern)
    {
        // Rejects positions too close to the end for the whole pattern to fit, which keeps
        // array[position + i] in range.
        if (array.Length - position < pattern.Length)
        {
            return false;
        }

        for (int i = 0; i < pattern.Length; i++)
        {
            if (array[position + i] != pattern[i])
            {
                return false;
            }
        }

        return true;
    }

    #endregion
}
