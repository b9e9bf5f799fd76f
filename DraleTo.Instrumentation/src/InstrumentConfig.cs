/*
 * Supplies the identifiers the logger needs: a user ID read through SettingHelper, and a local log
 * file name kept in a custom section of the per-user roaming configuration. Both are computed on
 * first access and cached in fields, so later reads skip the setting lookup and the configuration
 * file. A per-process application ID is kept in a copy of AppSettings.
 */
using System;
using System.Configuration;
using System.Collections.Specialized;
using Engkoo.Ehc.Core;

namespace DraleTo.Instrumentation
{
    internal class InstrumentConfig
    {
        private const string Theme_File_Uid_key = "theme_file_uid_key";

        private string userID;

        /// <summary>
        /// Gets the bing dict user ID.
        /// </summary>
        /// <value>The bing dict user ID.</value>
        public string BingDictUserID
        {
            get
            {
                // userID caches any non-null result, including an empty string, and
                // ExtractIDFromPuid never returns null, so the setting is read at most once per
                // instance.
                if (userID != null)
                {
                    return userID;
                }

                string puid = SettingHelper.GetBingDictKeyAsString(Theme_File_Uid_key);
                userID = ExtractIDFromPuid(puid);
                return userID;
            }
        }

        /// <summary>
        /// Extracts the userID From Bing Dictionary puid
        /// </summary>
        /// <param name="puid"></param>
        /// <returns></returns>
        private string ExtractIDFromPuid(string puid)
        {
            if (string.IsNullOrEmpty(puid))
            {
                return string.Empty;
            }

            // Only the text after the last '+' is kept: "ab+4-5" gives "45", "a+b+7" gives "7", a
            // puid without '+' is returned whole, and a trailing '+' gives an empty string.
            var puindex = puid.LastIndexOf('+');
            if (puindex < 0)
            {
                userID = puid;
                return puid;
            }

            puid = puid.Substring(puindex + 1);

            //Remove the '-' in as163+1-2-3 to get 123, not 1-2-3
            var result = string.Empty;
            foreach (var c in puid)
            {
                if (c != '-')
                {
                    result += c;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the local-instr-store-to tag which is the guid which is stored in local.
        /// </summary>
        /// <value>The local store file path.</value>
        public string LocalStoreFileName
        {
            get
            {
                // A non-empty cached name is returned without reopening the configuration.
                if (!string.IsNullOrEmpty(localStorePath))
                {
                    return localStorePath;
                }

                try
                {
                    var objConfig =
                        ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
                    if (objConfig.Sections.Get("InstConfigSection") == null)
                    {
                        // MachineToRoamingUser lets the new section be defined in the roaming-user
                        // file that objConfig was opened on.
                        var instSection = new InstConfigSection
                        {
                            SectionInformation =
                            { AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToRoamingUser }
                        };

                        // The generated name is saved, so later runs reuse the same local log
                        // file.
                        var ig = Common.GenerateIG();
                        localStorePath = ig;
                        instSection.LocalInstrStoreTo = ig;
                        objConfig.Sections.Add("InstConfigSection", instSection);
                        objConfig.Save();
                    }
                    else
                    {
                        var instSection =
                            (InstConfigSection)
                            objConfig.Sections.Get("InstConfigSection");
                        // A section that is present but has an empty attribute gets a new name,
                        // saved the same way.
                        if (string.IsNullOrEmpty(instSection.LocalInstrStoreTo))
                        {
                            var ig = Common.GenerateIG();
                            localStorePath = ig;
                            instSection.LocalInstrStoreTo = ig;
                            objConfig.Save();
                        }
                        else
                        {
                            localStorePath = instSection.LocalInstrStoreTo;
                        }
                    }

                    return localStorePath;
                }
                catch
                {
                    // Any failure opening or saving the configuration yields a fixed name instead
                    // of an exception; if it happened after the new name was cached, later calls
                    // return that cached name.
                    return "00000000000000000000000000000000";
                }
            }
        }

        /// <summary>
        /// A writable copy of AppSettings, shared across the process; anything added at runtime is
        /// not written to disk.
        /// </summary>
        private static NameValueCollection _settings = new NameValueCollection(ConfigurationManager.AppSettings);

        private string AppUniqueID
        {
            get { return GetAppUniqueID(); }
        }

        private string localStorePath;
        /// <summary>
        /// Adds a generated ID to the in-memory _settings when none is there, so every call in the
        /// same process returns that ID; nothing is saved to disk.
        /// </summary>
        private string GetAppUniqueID()
        {
            try
            {
                if (!_settings.HasKeys() || _settings.Get("AppUniqueID") == null)
                {
                    var appID = Common.GenerateIG();
                    _settings.Add("AppUniqueID", appID);
                }

                return _settings.Get("AppUniqueID");
            }
            catch
            {
                return "00000000000000000000000000000000";
            }

        }

        /// <summary>
        /// Same check as GetAppUniqueID without adding an ID; any exception reads as absent.
        /// </summary>
        private bool IsAppIDExisted()
        {
            try
            {
                if (!_settings.HasKeys() || _settings.Get("AppUniqueID") == null)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
    }
}
