/*
 * Keeps player data on the device. The logged-in user is binary-serialized into a file per login
 * method under the persistent data path, while small settings (last login method, language, deck,
 * background, pending sync state) go into PlayerPrefs under fixed keys. Saving a user also records
 * its method as the last one used, so GetLastLoginMethod followed by LoadLoggedUser finds the most
 * recent save. Loading passes every type in the stream through a nested binder that accepts only
 * an allowed set, and any failure while reading returns null.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using SmartLocalization;

public static class PersistenceManager
{
    public static void SaveLoggedUser(LoggedUser loggedUser)
    {
		// Recorded before the file is written, so the method is stored even if serialization then
		// throws.
		PersistenceManager.SetLastLoginMethod (loggedUser.LoginMethod);
        // The enum value's text forms the file name prefix, giving one file per login method.
        string path = Path.Combine(Application.persistentDataPath, loggedUser.LoginMethod + "_logged_user.ptg");
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any earlier file saved for the same method.
        FileStream file = File.Create(path);
        bf.Serialize(file, loggedUser);
        file.Close();
    }

    public static LoggedUser LoadLoggedUser(LoginMethod method)
    {
        string path = Path.Combine (Application.persistentDataPath, method+"_logged_user.ptg");

        if (File.Exists(path))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                // Every type named in the stream is checked by the binder before an object of it
                // is created.
                bf.Binder = new LoggedUserBinder();
                using (FileStream file = File.Open(path, FileMode.Open))
                {
                    LoggedUser savedLoggedUser = (LoggedUser)bf.Deserialize(file);
                    file.Close();
                    return savedLoggedUser;
                }
            } catch (System.Exception e)
            {

            }
        }
        // Reached when no file exists or when opening, type-checking or deserializing throws;
        // callers cannot tell these cases apart.
        return null;
    }
    
    public static void DeleteLoggedUser(LoginMethod method)
    {
        string path = Path.Combine (Application.persistentDataPath, method+"_logged_user.ptg");
        
        if (File.Exists(path))
        {
			File.Delete(path);
        }
    }
    
    public static LoginMethod GetLastLoginMethod()
    {
        // With nothing stored, 0 is cast to LoginMethod.
        return (LoginMethod)PlayerPrefs.GetInt ("last_login_method", 0);
    }
    
    public static void SetLastLoginMethod(LoginMethod method)
    {
        PlayerPrefs.SetInt ("last_login_method", (int)method);
    }

    /**
	 * Gets the configured language. By default it'll be obtained from the device
	 * settings. Whether the device language is Spanish or not will be returned
	 * as 'es' or 'en' respectively.
	 */
    public static string GetLanguage()
    {
        string defaultLanguage;
        if(Application.systemLanguage == SystemLanguage.Spanish)
        {
            defaultLanguage = "es";
        } else
        {
            defaultLanguage = "en";
        }
        // A saved code always wins; the device-based default applies only when no language key
        // exists.
        return PlayerPrefs.GetString("language", defaultLanguage);
    }
    
    public static void SetLanguage(string languageCode)
    {
        PlayerPrefs.SetString("language", languageCode);
    }

    public static int GetDeck()
    {
        // Deck and background both fall back to 1 when never set.
        return PlayerPrefs.GetInt("deck", 1);
    }

    public static void SetDeck(int deckValue)
    {
        PlayerPrefs.SetInt("deck", deckValue);
    }

    public static int GetBackground() {
        return PlayerPrefs.GetInt ("background", 1);
    }

    public static void SetBackground(int backgroundValue) {
        PlayerPrefs.SetInt ("background", backgroundValue);
    }

	public static PendingSync GetPendingPlayfabSync() {
		// Kept as the enum's int value, read back as 0 when unset.
		return (PendingSync)PlayerPrefs.GetInt ("playfab_sync", 0);
	}
	
	public static void SetPendingPlayfabSync(PendingSync pendingSync) {
		PlayerPrefs.SetInt ("playfab_sync", (int)pendingSync);
	}

    private sealed class LoggedUserBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // A name that does not resolve or fails IsAllowed throws, which LoadLoggedUser turns
            // into a null result.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Allowed are arrays of allowed elements, any type from LoggedUser's assembly, primitives,
        /// enums, string, decimal, DateTime, and System.Collections.Generic generics whose
        /// arguments are all allowed. List&lt;int&gt; passes; Dictionary&lt;string, object&gt;
        /// fails because object matches none of these.
        /// </summary>
        private static bool IsAllowed(System.Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.Assembly == typeof(LoggedUser).Assembly)
            {
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(System.DateTime))
            {
                return true;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                foreach (System.Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
