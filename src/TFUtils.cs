/*
 * Wraps Unity logging so output appears only in development builds. TFLog also appends each
 * message as a line to pocha.log in the persistent data folder, and logs any exception from the
 * write instead of throwing it. The overloads that take a type add the class name in brackets.
 */
using UnityEngine;
using System;
using System.IO;

/**
 * <p>Collection of basic logging utilities.</p> 
 */
public static class TFUtils {

    /**
	 * Log a message to the console
	 * @param log the message to log
	 */
    public static void TFLog(string log)
    {
        if (Debug.isDebugBuild) {
            Debug.Log(log);


            string filePath = Application.persistentDataPath + "/pocha.log";
            try
            {
                File.AppendAllText(filePath, log + '\n');
            }
            catch (Exception e)
            {
                Debug.Log("Log Exception: " + e.ToString());
            }
        }
    }

    /// <summary>
    /// Example: TFLog("x", typeof(Foo)) logs "x [in Foo]".
    /// </summary>
    public static void TFLog(string log, System.Type classType)
    {
        TFLog(log + " [in " + classType.Name + "]");
    }

    /// <summary>
    /// Unlike TFLog, warnings and errors go only to the Unity console, not to the log file.
    /// </summary>
    public static void TFLogWarning(string log)
    {
        if (Debug.isDebugBuild) {
            Debug.LogWarning(log);
        }
    }
    public static void TFLogWarning(string log, System.Type classType)
    {
        TFLogWarning(log + " [in " + classType.Name + "]");
    }

    public static void TFLogError(string log)
    {
        if (Debug.isDebugBuild) {
            Debug.LogError(log);
        }
    }
	public static void TFLogError(string log, System.Type classType)
	{
		TFLogError (log + " [in " + classType.Name + "]");
	}
}
