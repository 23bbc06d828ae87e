/*
 * Builds a bug report from the current game, player and machine state. The constructor reads
 * shared singletons and system info, and it captures a JPG screenshot into the BugReport folder
 * under persistentDataPath unless a screenshot name is passed in. ConvertFiles must run after the
 * constructor, because it finds the screenshot through m_ScreenshotFilename. It then reads the
 * resume save, screenshot, tutorial file, player database and platform log into m_Files as base64
 * text keyed by file name. Each read is wrapped on its own, so one missing or failing file only
 * logs a message and the remaining files are still added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Profiling;

public class FTKBugReport
{
    public string m_Email;
    public string m_Description;
    public GameLogic.GameMode m_GameMode;
    public string m_GameDefinition;
    public FTKHub.LanguageCode m_Language;
    public string m_Version;
    public string m_UserName;
    public string m_ProcessorType;
    public string m_GrapicsDeviceName;
    /// <summary>
    /// Backing store for m_AdditionalData; it stays null until the property is first read, which
    /// creates it.
    /// </summary>
    private Dictionary<string, string> AdditionalData;
    /// <summary>
    /// Maps a file name to the base64 text of that file; it is null until ConvertFiles runs.
    /// </summary>
    public Dictionary<string, string> m_Files;
    /// <summary>
    /// Holds a name without extension inside the BugReport folder; ConvertFiles appends ".jpg" to
    /// build the full path.
    /// </summary>
    private string m_ScreenshotFilename;
    public string m_OperatingSystem;
    public bool m_IsHost;
    public bool m_TutorialActive;
    public float m_SessionTime;
    public string m_MultiplayerSessionId;
    /// <summary>
    /// Reserved profiler memory in megabytes (bytes divided by 1,000,000), rounded to two decimals.
    /// </summary>
    public decimal m_TotalMemory;
    public string m_GroupReportId;
    public bool m_IsSecondaryGroupReport;
    public string m_Platform;
    public string m_UserId;
    public Dictionary<string, string> m_AdditionalData
    {
        get
        {
            if (AdditionalData == null)
            {
                AdditionalData = new Dictionary<string, string>();
            }
            return AdditionalData;
        }
    }

    /// <summary>
    /// pScreenshot names an existing screenshot in the BugReport folder, without ".jpg"; null
    /// captures a new one.
    /// </summary>
    public FTKBugReport(string pScreenshot = null)
    {
        Debug.Log("[FTKBugReport] Filing Bug Report");

        // A failure while printing the encounter log is logged and does not stop the report.
        try
        {
            EncounterSession.Instance.EncounterSessionGameLog.PrintLogToOutput();
        }
        catch (Exception e)
        {
            Debug.Log("[FTKBugReport] ERROR when attempting to print encounter session log:");
            Debug.Log(e);
        }

        if (pScreenshot == null)
        {
            // Uses local time, with hyphens in the time part instead of colons, so the result can
            // serve as a file name.
            this.m_ScreenshotFilename = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            string location = Application.persistentDataPath + FileSystemHelper.DS + "BugReport";

            if (!Directory.Exists(location))
            {
                Directory.CreateDirectory(location);
            }

            float scaling = 1.0f;
            string path = location;
            // The image is written into the BugReport folder under m_ScreenshotFilename;
            // ConvertFiles reads it back from there with ".jpg" appended.
            FTKScreenshot.CaptureScreenshot(scaling, FTKScreenshot.FILE_TYPE.JPG, path, m_ScreenshotFilename, 75, null);
        }
        else
        {
            this.m_ScreenshotFilename = pScreenshot;
        }

        // Joins the version and the silent ID with a dot, so version 1.4 with silent ID 3 becomes
        // "1.4.3".
        this.m_Version = FTKVersion.Instance.GetVersion() + "." + FTKVersion.Instance.m_SilentID;

        try
        {
            // The catches here and below swallow errors, so m_GameDefinition stays null and
            // m_GameMode keeps its default value if GameLogic is not ready.
            this.m_GameDefinition = GameLogic.Instance.GetGameDef().m_DisplayName;
        }
        catch (Exception e){ }

        try
        {
            this.m_GameMode = GameLogic.Instance.m_GameMode;
        }
        catch (Exception e){ }

        this.m_UserName = PublishPlatform.Instance.GetPersonaName();
        this.m_UserId = PublishPlatform.Instance.GetUserID().ToString();
        this.m_OperatingSystem = SystemInfo.operatingSystem;
        // Processor type, frequency and core count, separated by single spaces.
        this.m_ProcessorType = SystemInfo.processorType + " " + SystemInfo.processorFrequency + " " + SystemInfo.processorCount;
        this.m_GrapicsDeviceName = SystemInfo.graphicsDeviceName;
        this.m_Language = FTKHub.Instance.m_Language;
        this.m_TutorialActive = FTKHelp.FTKTutorial.Instance.m_IsShowTutorial;
        this.m_SessionTime = FTKGameStats.Inst.GetGameDuration();
        this.m_MultiplayerSessionId = uiStartGame.Instance.m_RoomID;
        this.m_Platform = PublishPlatform.PlatformName;

        // Memory figures are stored as strings; passing false reads the managed heap size without
        // forcing a collection first.
        m_AdditionalData["GC.GetTotalMemory"] = System.GC.GetTotalMemory(false).ToString(); //Reported by Sony Play Station Staff for Bug evaluation
        m_AdditionalData["Profiler.GetMonoHeapSizeLong"] = Profiler.GetMonoHeapSizeLong().ToString(); //Reported by Sony Play Station Staff for Bug evaluation
        m_AdditionalData["NumberOfPlayers"] = PhotonNetwork.playerList.Length.ToString();
        m_AdditionalData["BuildName"] = FTKVersion.Instance.m_BuildName.text;

        // Example: 2,147,483,648 bytes divided by 1,000,000 gives 2147.483648; the *100/100 steps
        // cancel out, and rounding then gives 2147.48.
        m_TotalMemory = Math.Round(System.Convert.ToDecimal(Profiler.GetTotalReservedMemoryLong()) / 1000000 * 100 / 100, 2); //Reported by Sony Play Station Staff for Bug evaluation
        this.m_IsHost = uiStartGame.Instance.IsMasterClient;
    }

    public void ConvertFiles()
    {
        // A new dictionary is created on each call, so calling again rebuilds the whole set of
        // files.
        this.m_Files = new Dictionary<string, string>();

        string resumePath = string.Empty;
        try
        {
            // During a game, the current resume file is used; otherwise the path saved under
            // "LastSave" is used, or an empty string if none was saved, which File.Exists rejects
            // so nothing is added.
            if (uiStartGame.Instance.m_GameStarted)
            {
                resumePath = uiStartGame.Instance.GetResumeFilename();
            }
            else
            {
                resumePath = PlayerPrefs.GetString("LastSave", string.Empty);
            }
            if (File.Exists(resumePath))
            {
                string filename = Path.GetFileName(resumePath);
                // Keyed by the bare file name; if a later entry has the same key, Add throws, and
                // that later file is logged as not converted.
                this.m_Files.Add(filename, FileSystemHelper.GetFileAsBase64(resumePath));
            }
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the save file from path: '" + resumePath + "'. No save file converted. " + ex.Message);
        }

        string screenshotPath = Application.persistentDataPath + FileSystemHelper.DS + "BugReport" + FileSystemHelper.DS + this.m_ScreenshotFilename + ".jpg";
        try
        {
            // If reading the file fails, the exception is logged and the report goes on without a
            // screenshot.
            this.m_Files.Add("screenshot.jpg", FileSystemHelper.GetFileAsBase64(screenshotPath));
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the screenshot file from path: '" + screenshotPath + "'. No screenshot file converted. " + ex.Message);
        }

        string tutorialPath = Application.persistentDataPath + FileSystemHelper.DS + "save" + FileSystemHelper.DS + "tutorial.bin";
        try
        {
            this.m_Files.Add("tutorial.bin", FileSystemHelper.GetFileAsBase64(tutorialPath));
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the tutorial file from path: '" + tutorialPath + "'. No tutorial file converted. " + ex.Message);
        }

        // player.db lives in a per-user folder named by the platform user ID.
        string savePath = Application.persistentDataPath + FileSystemHelper.DS + "save" + FileSystemHelper.DS + PublishPlatform.Instance.GetUserID() + FileSystemHelper.DS + "player.db";
        try
        {
            this.m_Files.Add("player.db", FileSystemHelper.GetFileAsBase64(savePath));
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the player.db file from path: '" + savePath + "'. No player.db file converted. " + ex.Message);
        }

        // Only Windows, Linux and macOS attach a player log; on any other platform no log file is
        // added.
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            string outputFilePath = Application.persistentDataPath + FileSystemHelper.DS + "output_log.txt";
            try
            {
                string filename = Path.GetFileName(outputFilePath);
                this.m_Files.Add(filename, FileSystemHelper.GetFileAsBase64(outputFilePath));
            }
            catch (Exception ex)
            {
                Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the output_log file from path: '" + outputFilePath + "'. No output_log file converted. " + ex.Message);
            }
        }
        else if (Application.platform == RuntimePlatform.LinuxPlayer ||
                    Application.platform == RuntimePlatform.LinuxEditor)
        {
            string outputFilePath = Application.persistentDataPath + FileSystemHelper.DS + "Player.log";
            try
            {
                string filename = Path.GetFileName(outputFilePath);
                this.m_Files.Add(filename, FileSystemHelper.GetFileAsBase64(outputFilePath));
            }
            catch (Exception ex)
            {
                Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the Player.log file from path: '" + outputFilePath + "'. No Player.log file converted. " + ex.Message);
            }
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer ||
                    Application.platform == RuntimePlatform.OSXEditor)
        {
            // example: /Users/username/Library/Logs/Unity/Player.log
            string libraryLogsUnityPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +
                                          FileSystemHelper.DS + "Library" +
                                          FileSystemHelper.DS + "Logs" +
                                          FileSystemHelper.DS + "Unity" +
                                          FileSystemHelper.DS + "Player.log";
            try
            {
                string filename = Path.GetFileName(libraryLogsUnityPath);
                this.m_Files.Add(filename, FileSystemHelper.GetFileAsBase64(libraryLogsUnityPath));
            }
            catch (Exception ex)
            {
                Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the Player.log file from path: '" + libraryLogsUnityPath + "'. No Player.log file converted. " + ex.Message);
            }
        }
    }
}
