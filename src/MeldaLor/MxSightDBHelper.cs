using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using static MeldaLor.MxLogger;

using MatrixExtensions_New;
using Android.OS;
using System.Threading.Tasks;

namespace MeldaLor
{
    /// <summary>
    /// Reached only through sharedInstance because the constructor is private, so every caller
    /// shares one storage object and one base path. All mutable state is in the instance fields
    /// below.
    /// </summary>
    public class MxSightDBHelper : IMxDatabaseProtocol
    {

        /// <summary>
        /// Storage backend for every read and write, assigned once in the constructor. If the
        /// constructor fails before assigning it, it stays null; each later call then throws inside
        /// its own try, logs the error and returns its failure value.
        /// </summary>
        MxDatabaseFiles mDatabase;

        /// <summary>
        /// Backing field for sharedInstance. It is null until the first access and then holds the
        /// one helper for the process.
        /// </summary>
        private static MxSightDBHelper sharedinstance = null;

        /// <summary>
        /// Root folder of all stores, FilesDir/DBStorage. onDatabaseUpgrade places version folders
        /// side by side under it.
        /// </summary>
        string mDBPath;

        /// <summary>
        /// Creates the helper on first access and returns the same object afterwards. The first
        /// access also runs the constructor's storage setup and upgrade check, so that file work
        /// happens on whichever thread touches this property first.
        /// </summary>
        public static MxSightDBHelper sharedInstance
        {
            get
            {
                if (sharedinstance == null)
                {
                    sharedinstance = new MxSightDBHelper();
                }
                return sharedinstance;
            }
        }

        /// <summary>
        /// Version string handed to MxDatabaseFiles. onDatabaseUpgrade parses it with
        /// Convert.ToInt32, so it must stay a whole number. The step chain there ends with
        /// updateDbVersionTo10, so a target above 10 copies the old folder and runs the steps up to
        /// 10, then stops.
        /// </summary>
        const string DB_VERSION = "10";
        /// <summary>
        /// Setup runs in a fixed order: the path first, because MxDatabaseFiles is built from it,
        /// then the storage object, then the upgrade check. The helper passes itself as the third
        /// argument, typed by the IMxDatabaseProtocol interface this class implements.
        /// </summary>
        private MxSightDBHelper()
        {
            try
            {
                // Application.Context.FilesDir is the app's private files directory on Android.
                // The stores live in a DBStorage folder inside it.
                Java.IO.File FilesDir = Android.App.Application.Context.FilesDir;
                mDBPath = Path.Combine(FilesDir.AbsolutePath, "DBStorage");
                
                // Logs the resolved storage root at DEBUG level once per process, when the
                // singleton is built.
                MxLogger.printLine(LOG_TAG.DEBUG, "DATABASE PATH :::: " + this.mDBPath);
                // Assigned before checkForUpgrade, so any upgrade work that writes through
                // insertListData or insertData, both of which use this field, finds it set.
                this.mDatabase = new MxDatabaseFiles(this.mDBPath, DB_VERSION, this);

                // A throw from here is caught below and mDatabase keeps its value, so later calls
                // still reach the storage.
                this.mDatabase.checkForUpgrade();
            }
            catch (Exception ex)
            {
                // Catch format used by the public methods: "DeclaringType - MethodName, message".
                // The exception never reaches the caller of sharedInstance.
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stores dbObj as a new record in the store named by getTypeName and returns 0 on success
        /// or -1 on any exception. mStrKey is always replaced with a fresh key, so inserting the
        /// same object twice gives two records with different keys, and the caller's object holds
        /// the newest key afterwards.
        /// </summary>
        public int insertData(MxBaseDBClass dbObj)
        {
            int result = -1;

            try
            {
                // The key is set before the write so that the stored record contains it.
                // updateData later uses this key to pick between insert and update.
                dbObj.mStrKey = this.generateKeyForObject(dbObj);
                this.mDatabase.writeDataWithFileName(dbObj.getTypeName<MxBaseDBClass>(), dbObj);

                // Reached only when both key generation and the write return without throwing.
                result = 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Writes all items in one call to the store named after the first item's type, so a list
        /// mixing record types would land entirely in the first item's store. Returns 0 for a
        /// written list and also for an empty one, where nothing is written. Returns -1 on any
        /// exception, including a null list.
        /// </summary>
        public int insertListData(List<MxBaseDBClass> list)
        {
            int result = -1;

            try
            {
                // An empty list skips the write entirely, which also keeps list[0] below from
                // being read on an empty list.
                if (list.Count > 0)
                {
                    foreach (MxBaseDBClass item in list)
                    {
                        // Each item gets a fresh key even if it already had one. The version steps
                        // pass through here, so any mStrKey read from an old file is replaced.
                        item.mStrKey = this.generateKeyForObject(item);
                    }

                    // ConvertAll builds a new List<object> holding the same item references, so
                    // the keys set above are present in the objects handed to the storage.
                    List<object> finalList = list.ConvertAll(x => (object)x);

                    // The Count check above makes list[0] valid here. Its type name picks the
                    // store for the whole batch.
                    this.mDatabase.writeListDataWithFileName(list[0].getTypeName<MxBaseDBClass>(), finalList);
                }

                // Also set when the list is empty, so 0 does not mean that anything was written.
                result = 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Upsert for one record. An object with no key is treated as new and goes to insertData,
        /// which gives it a key; otherwise the record with that key in the type's store is
        /// replaced. The result is insertData's 0 or -1, or whatever updateDataForKey returns, and
        /// -1 if anything throws here.
        /// </summary>
        public int updateData(MxBaseDBClass dbObj)
        {
            int result = -1;

            try
            {
                string strKey = dbObj.mStrKey;

                // Both null and "" count as no key.
                if (strKey == null || strKey.Length == 0)
                {
                    result = this.insertData(dbObj);
                }
                else
                {
                    // The existing key, not a new one, is used, so the record keeps its identity
                    // across updates.
                    result = this.mDatabase.updateDataForKey(strKey, dbObj.getTypeName<MxBaseDBClass>(), dbObj);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Applies the same upsert rule item by item, with one storage call per item rather than a
        /// batch. Per-item results are discarded: it returns 0 when the loop finishes and -1 if any
        /// item throws. In that case the items before it are already written and the rest are
        /// skipped. An empty list returns 0, and a null list throws inside the try and returns -1.
        /// </summary>
        public int updateData(List<MxBaseDBClass> list)
        {
            int result = -1;

            try
            {
                if (list.Count > 0)
                {
                    foreach (MxBaseDBClass item in list)
                    {
                        string strKey = item.mStrKey;

                        if (strKey == null || strKey.Length == 0)
                        {
                            // insertData catches its own errors, so a failed insert here is logged
                            // but does not stop the loop or change the result.
                            this.insertData(item);
                        }
                        else
                        {
                            // A throw from this call leaves the loop at once and lands in the
                            // catch below.
                            this.mDatabase.updateDataForKey(strKey, item.getTypeName<MxBaseDBClass>(), item);
                        }
                    }
                }

                result = 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Reads records of T from the store named typeof(T).Name and passes the optional filter
        /// dictionary, keyed by field names such as mDeviceUUID, straight to the storage. Writes
        /// pick their store with getTypeName while reads use typeof(T).Name, so both must produce
        /// the same name for a record to be found. On any exception this returns the empty list
        /// created first.
        /// </summary>
        public List<T> searchData<T>(Dictionary<string, object> searchDic = null)
        {
            List<T> list = new List<T>();

            try
            {
                // The list from the storage replaces the empty default only when the call returns
                // normally.
                list = this.mDatabase.searchDataInFile<T>(searchDic, typeof(T).Name);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return list;
        }

        /// <summary>
        /// Uses the same store and filter rules as searchData but asks the storage for a count. It
        /// returns 0 on failure, which callers cannot tell apart from an empty store.
        /// </summary>
        public int countData<T>(Dictionary<string, object> searchDic = null)
        {
            int count = 0;

            try
            {
                count = this.mDatabase.countDataInFile<T>(searchDic, typeof(T).Name);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return count;
        }

        /// <summary>
        /// Removes dbClass from its type's store and returns the storage's result, or -1 on an
        /// exception. Matching is decided by deleteDataFromFile; the callers here pass objects they
        /// got back from searchData.
        /// </summary>
        public int deleteData(MxBaseDBClass dbClass)
        {
            int result = -1;

            try
            {
                result = this.mDatabase.deleteDataFromFile(dbClass.getTypeName<MxBaseDBClass>(), dbClass);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Drops the whole store for T, named typeof(T).Name; the constraint limits T to record
        /// types. The save methods below call this before inserting, so their store ends up with
        /// only the new record.
        /// </summary>
        public int deleteTable<T>() where T : MxBaseDBClass
        {
            int result = -1;

            try
            {
                result = this.mDatabase.deleteFile(typeof(T).Name);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Clears every store through the storage. Since nothing is returned, a failure shows only
        /// in the log.
        /// </summary>
        public void deleteAllData()
        {
            try
            {
                this.mDatabase.deleteAllData();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns all stored device records. searchData already catches, so a failed read normally
        /// gives an empty list here rather than null.
        /// </summary>
        public List<MxDeviceDBModel> getDeviceConfigList()
        {
            List<MxDeviceDBModel> list = null;

            try
            {
                list = this.searchData<MxDeviceDBModel>();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return list;
        }

        /// <summary>
        /// Finds the device whose mDeviceUUID equals deviceID. It returns the first match, or null
        /// when nothing matches or the read fails. If several records share a UUID, only the first
        /// in the storage's order is returned.
        /// </summary>
        public MxDeviceDBModel getDeviceConfigById(string deviceID)
        {
            MxDeviceDBModel model = null;

            try
            {
                // Filter keys are record field names; this one matches mDeviceUUID exactly against
                // the given id.
                Dictionary<string, object> searchFilters = new Dictionary<string, object>
                {
                    { "mDeviceUUID", deviceID }
                };

                List<MxDeviceDBModel> list = this.searchData<MxDeviceDBModel>(searchFilters);
                // Guards list[0] against both a null and an empty result.
                if (!list.isListNullOrEmpty())
                {
                    model = list[0];
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return model;
        }

        /// <summary>
        /// Saves the device record synchronously and returns that result: 0 on the insert path, the
        /// storage's value on the key path, or -1 on an exception. It then starts a task over the
        /// favourites that is not awaited, so the method returns before that task ends, and the
        /// catch below does not see exceptions thrown inside the task.
        /// </summary>
        public int updateDeviceConfiguration(MxDeviceDBModel dbConfigModel)
        {
            int result = -1;

            try
            {
                //Update device info saved in DB to contain latest info
                result = this.updateData(dbConfigModel);

                // Task.Run queues the lambda on the thread pool. An exception inside it is held by
                // the returned Task, which nothing here observes.
                Task.Run(() =>
                {
                    // Reads favourites through searchData on a pool thread, while the caller of
                    // updateDeviceConfiguration may already be continuing.
                    List<MxFavouriteDBModel> favList = this.getFavouritesList();
                    List<MxFavouriteDBModel> favItemsToDelete = new List<MxFavouriteDBModel>();

                    if (favList != null && favList.Count > 0)
                    {
                        foreach (MxFavouriteDBModel favourite in favList)
                        {
                            favourite.mChannelList.All(chnl =>
                            {
                                if (chnl.mDeviceUUID.Equals(dbConfigModel.mDeviceUUID))
                                {
                                    chnl = dbConfigModel.mChannelList.Find(chl => chl.mChannelID.Equals(chnl.mChannelID));
                                }
                                return true;
                            });
                        } 
                    }

                    if (favItemsToDelete.Count > 0)
                    {
                        foreach (MxFavouriteDBModel fav in favItemsToDelete)
                        {
                            this.deleteData(fav);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Removes a device and everything tied to its UUID, in this order: the first device record
        /// with that UUID, then its channels in every favourite, then its live events. Favourites
        /// left with no channels are deleted and the rest are saved. Returns true when the whole
        /// sequence runs without an exception. An exception part way leaves the earlier steps done
        /// and returns false; individual delete and update results do not affect the flag.
        /// </summary>
        public bool deleteDeviceConfiguaration(MxDeviceDBModel dbConfigModel)
        {
            bool result = false;

            try
            {
                Dictionary<string, object> searchFilters = new Dictionary<string, object>
                {
                    { "mDeviceUUID", dbConfigModel.mDeviceUUID }
                };
                // Searches by UUID instead of deleting the passed object, so the caller's model is
                // used only for its UUID.
                List<MxDeviceDBModel> deviceList = this.searchData<MxDeviceDBModel>(searchFilters);
                if (!deviceList.isListNullOrEmpty())
                {
                    // Only the first matching record is deleted; further records with the same
                    // UUID stay.
                    this.deleteData(deviceList[0]);
                }

                // Favourites are read after the device delete. A null result skips the whole
                // favourite pass through the check below.
                List<MxFavouriteDBModel> favList = this.getFavouritesList();
                List<MxFavouriteDBModel> deleteFavList = new List<MxFavouriteDBModel>();
                if (favList != null && favList.Count > 0)
                {
                    foreach (MxFavouriteDBModel fav in favList)
                    {
                        List<MxChannelDBModel> newChannel = fav.mChannelList;
                        // Keeps channels whose mDeviceUUID does not contain the removed UUID.
                        // Contains is a substring test, so with a removed UUID of "AB" a channel
                        // UUID of "XABY" is dropped too. FindAll returns a new list, so fav
                        // changes only through the assignment below.
                        newChannel = newChannel.FindAll(channelDB => !channelDB.mDeviceUUID.Contains(dbConfigModel.mDeviceUUID));

                        //Delete the favourite if does not contain any channel
                        if (newChannel == null || newChannel.Count == 0)
                        {
                            // Deletions are collected here and done after the loop, once every
                            // favourite has been examined.
                            deleteFavList.Add(fav);
                        }
                        else
                        {
                            // Replaces the channel list on the favourite object before saving it,
                            // so the saved record holds only the remaining channels.
                            fav.mChannelList = newChannel;
                            // Saves the trimmed favourite under its existing key through
                            // updateData.
                            this.updateFavouritesConfiguration(fav);
                        }
                    }
                }

                // Deletes each favourite that had only channels of this device.
                if (deleteFavList.Count > 0)
                {
                    foreach (MxFavouriteDBModel obj in deleteFavList)
                    {
                        this.deleteData(obj);
                    }
                }

                // Live events for the UUID are removed last, after the device and favourites.
                this.deleteLiveEvent(dbConfigModel.mDeviceUUID);

                result = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Returns true only when updateData returns 0, which insertData gives on success. On the
        /// key path the meaning of the value depends on what updateDataForKey returns.
        /// </summary>
        public bool updateFavouritesConfiguration(MxFavouriteDBModel favModel)
        {
            bool result = false;

            try
            {
                // updateData catches its own errors and returns -1, so this catch is reached only
                // by errors outside that call.
                result = updateData(favModel) == 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Always adds a new record with a fresh key, even if favModel was stored before; changing
        /// an existing favourite goes through updateFavouritesConfiguration.
        /// </summary>
        public bool insertFavouritesConfiguration(MxFavouriteDBModel favModel)
        {
            bool result = false;

            try
            {
                result = insertData(favModel) == 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Returns all favourites. A failed read normally gives an empty list from searchData; this
        /// method's own catch leaves null only if an error escapes that call.
        /// </summary>
        public List<MxFavouriteDBModel> getFavouritesList()
        {
            List<MxFavouriteDBModel> list = null;

            try
            {
                list = this.searchData<MxFavouriteDBModel>();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return list;
        }

        /// <summary>
        /// Returns true when deleteData returns 0. What the storage returns for a record it cannot
        /// find is decided in deleteDataFromFile.
        /// </summary>
        public bool deleteFavouritesConfiguration(MxFavouriteDBModel favModel)
        {
            bool result = false;

            try
            {
                result = deleteData(favModel) == 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Replaces the settings store by dropping the whole table and then inserting the given
        /// model with a new key. After a normal run the store holds this one record, which
        /// getSettingInfoDBModel reads back as list[0].
        /// </summary>
        public bool saveSettingInformation(MxSettingInfoDBModal settingModel)
        {
            bool result = false;

            try
            {
                // The drop comes first; if the insert below then fails, the store is left empty.
                this.deleteTable<MxSettingInfoDBModal>();
                // insertData overwrites settingModel.mStrKey with the new key.
                this.insertData(settingModel);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Returns the first stored settings record, or null when none exists or the read fails, so
        /// callers need a null check.
        /// </summary>
        public MxSettingInfoDBModal getSettingInfoDBModel()
        {
            MxSettingInfoDBModal model = null;

            try
            {
                List<MxSettingInfoDBModal> list = this.searchData<MxSettingInfoDBModal>();
                if (list != null && list.Count > 0)
                {
                    // Only the first record is used. The replace in saveSettingInformation keeps
                    // the store at one record.
                    model = list[0];
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return model;
        }

        /// <summary>
        /// Same replace pattern as saveSettingInformation, for the app settings store: the drop is
        /// followed by the insert, so a failed insert leaves the store empty.
        /// </summary>
        public bool saveAppSettingsInformation(MxDBAppSettingsModel settingModel)
        {
            bool result = false;

            try
            {
                this.deleteTable<MxDBAppSettingsModel>();
                this.insertData(settingModel);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Returns the first app settings record or null. getFCMToken reads the same store
        /// directly.
        /// </summary>
        public MxDBAppSettingsModel getAppSettingInfoDBModel()
        {
            MxDBAppSettingsModel model = null;

            try
            {
                List<MxDBAppSettingsModel> list = this.searchData<MxDBAppSettingsModel>();
                if (list != null && list.Count > 0)
                {
                    model = list[0];
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return model;
        }

        /// <summary>
        /// Reads the notification token from the first app settings record. It returns string.Empty
        /// when there is no record, when the token is null, or when the read fails, so callers
        /// cannot tell these cases apart. A stored empty token is returned as it is.
        /// </summary>
        public string getFCMToken()
        {
            try
            {
                List<MxDBAppSettingsModel> list = this.searchData<MxDBAppSettingsModel>();
                if (list != null && list.Count > 0)
                {
                    string token = list[0].mNotificationToken;
                    // A null token falls through to the string.Empty return below.
                    if (token != null)
                    {
                        return token;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns every stored disable-push record; an empty store gives an empty list.
        /// </summary>
        public List<MxDisablePushDeviceModel> getDisablePushDeviceList()
        {
            List<MxDisablePushDeviceModel> list = null;

            try
            {
                list = this.searchData<MxDisablePushDeviceModel>();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return list;
        }

        /// <summary>
        /// Makes the store match the given list exactly: the table is dropped first, then each
        /// device is inserted on its own with a fresh key. A null or empty list therefore leaves
        /// the store empty. Each insert catches its own errors, so a failed item is logged and the
        /// rest continue.
        /// </summary>
        public bool updateDisablePushDevice(List<MxDisablePushDeviceModel> devices)
        {
            bool result = false;

            try
            {
                // Runs before the null check, so passing null still clears the store.
                this.deleteTable<MxDisablePushDeviceModel>();

                if (devices != null && devices.Count() > 0)
                {
                    foreach (var device in devices)
                    {
                        this.insertData(device);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Wraps a device in an MxDisablePushDeviceModel built from its UUID and the device, then
        /// saves it with updateData. The record is inserted with a new key when the new object's
        /// mStrKey is null or empty, and otherwise written over the record with that key. Nothing
        /// here first looks for an existing entry for the same UUID.
        /// </summary>
        public void insertDisablePushDevice(MxDeviceDBModel device)
        {
            try
            {
                // Logs entry at DEBUG level with class and method name only.
                MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));

                MxDisablePushDeviceModel obj = new MxDisablePushDeviceModel(device.mDeviceUUID, device);
                this.updateData(obj);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
       
        /// <summary>
        /// Appends recorded events and trims the store once it has reached 500 records. At 500 or
        /// more it first deletes the first (stored + new - 500) entries, in the order searchData
        /// returns them. For example, 500 stored and 3 new deletes entries 0 to 2, leaving 497,
        /// then writes the 3 to end at 500. Below 500 nothing is trimmed, so 499 stored plus 10 new
        /// ends at 509. The new events are written in one batch, each with a fresh key.
        /// </summary>
        public void insertLocalRecordingEventList(List<MxEventsLRCDBModel> events) 
        {
            try
            {
                // The current store is read once. Its order decides which records count as the
                // first ones to delete.
                List<MxEventsLRCDBModel> list = this.searchData<MxEventsLRCDBModel>();

                // The threshold uses the current store size only; the size of the new batch enters
                // just the deletion count below.
                if (list.Count >= 500)
                {
                    // The bound calls list.Count() on every pass, but deleteData does not change
                    // this local list, so the bound stays at stored + new - 500.
                    for (int i = 0; i < (list.Count() + events.Count) - 500; i++)
                    {
                        this.deleteData(list[i]);
                    }
                }

                // The List<MxBaseDBClass> copy constructor upcasts the events because
                // insertListData takes base-class records. The same event objects receive the new
                // keys.
                List<MxBaseDBClass> baseList = new List<MxBaseDBClass>(events);
                this.insertListData(baseList);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Same 500 trim rule as insertLocalRecordingEventList, applied to the live event store.
        /// For example, 502 stored and 5 new deletes the first 7, leaving 495, and ends at 500
        /// after the insert.
        /// </summary>
        public void insertLiveEventList(List<MxEventsDBModel> events)
        {
            try
            {
                // Reads the live event store once; its order decides which records are trimmed.
                List<MxEventsDBModel> list = this.searchData<MxEventsDBModel>();

                if (list.Count >= 500)
                {
                    for (int i = 0; i < (list.Count() + events.Count) - 500; i++)
                    {
                        this.deleteData(list[i]);
                    }
                }

                // Copies into a base-class list for insertListData; each event object gets a fresh
                // mStrKey.
                List<MxBaseDBClass> baseList = new List<MxBaseDBClass>(events);
                this.insertListData(baseList);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Counts live events whose isNewEvent is the string "1". The flag is kept as text, and
        /// getLiveEventList sets it to "0" once events are listed. Returns 0 when there are no
        /// events or the read fails.
        /// </summary>
        public int getLiveEventCount()
        {
            try
            {
                List<MxEventsDBModel> ListEvents = this.searchData<MxEventsDBModel>();
                if (ListEvents != null && ListEvents.Any())
                {
                    // Equals is an exact, case-sensitive string match, so only "1" counts as new.
                    return ListEvents.FindAll(obj => obj.isNewEvent.Equals("1")).Count;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return 0;
        }

        /// <summary>
        /// Returns all live events in the reverse of the order searchData gives, then starts a
        /// separate thread that sets every event still flagged "1" to "0" and saves them. That
        /// thread changes the same objects held in the returned list, so their isNewEvent values
        /// may change after the caller receives them. The method returns without waiting for the
        /// save.
        /// </summary>
        public List<MxEventsDBModel> getLiveEventList()
        {
            List<MxEventsDBModel> events = new List<MxEventsDBModel>();
            try
            {
                events = this.searchData<MxEventsDBModel>();
                // List.Reverse works in place, so the returned list and the thread below see the
                // same reversed order.
                events.Reverse();
                if (events.Count > 0)
                {
                    // A plain Thread that is neither awaited nor joined. Errors inside it are not
                    // caught by the catch below.
                    new System.Threading.Thread(new ThreadStart(() =>
                    {
                        // Selects only unread events, so events already marked "0" are not written
                        // again.
                        List<MxEventsDBModel> list = events.FindAll(e => e.isNewEvent.Equals("1"));
                        list.ForEach(evt => evt.isNewEvent = "0");
                        // updateData(List) takes base-class records, so the filtered events are
                        // copied into a List<MxBaseDBClass>. Events inserted through this helper
                        // were written with a key, so they take the key path and replace their
                        // stored records.
                        this.updateData(new List<MxBaseDBClass>(list));
                    })).Start();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return events;
        }

        /// <summary>
        /// Returns recorded events whose mStartDateTime lies strictly between the request's start
        /// and end times and whose mNvrName equals the device's mDeviceName. The events it returns
        /// are saved back with isNewEvent set to "0". Times are compared as numbers built from the
        /// yyyyMMddHHmmss format, which keeps time order because every field has a fixed width and
        /// larger units come first. Returns an empty list when the store is empty or the read
        /// fails.
        /// </summary>
        public List<MxEventsLRCDBModel> getLocalRecordingEventList(MxSearchEventsRequestModel mSearchEventsRequestModel, MxDeviceDBModel mDeviceDBModel)
        {
            List<MxEventsLRCDBModel> list = new List<MxEventsLRCDBModel>();
            try
            {
                string fromDateString = "";
                double fromDateInt = 0;
                double toDateInt = 0;
                string toDateString = "";
                DateTime fromDateTime = DateTime.MinValue;
                DateTime toDateTime = DateTime.MinValue;

                // If the request is null, the first line throws and both bounds stay 0. The search
                // still runs, and with an upper bound of 0 every event is removed by the second
                // filter, so the result is empty.
                try
                {
                    // The 14-digit text keeps year, month, day, hour, minute and second in order
                    // of significance, so numeric order matches time order.
                    fromDateString = mSearchEventsRequestModel.mStartTime.ToString("yyyyMMddHHmmss");
                    toDateString = mSearchEventsRequestModel.mEndTime.ToString("yyyyMMddHHmmss");

                    // A 14-digit number is below 2^53, about 9.0e15, so it fits exactly in a
                    // double and no two different times collapse into one value.
                    fromDateInt = double.Parse(fromDateString);
                    toDateInt = double.Parse(toDateString);
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                }

                list = this.searchData<MxEventsLRCDBModel>();
                list.Reverse();

                // The range filters and the save run only when the store holds at least one event.
                if (list.Count > 0)
                {
                    list = searchData<MxEventsLRCDBModel>();
                    // Both comparisons are strict, so an event starting exactly at the request's
                    // start or end time is excluded.
                    list.RemoveAll(evt => Convert.ToDouble(evt.mStartDateTime.ToString("yyyyMMddHHmmss")) <= fromDateInt);
                    list.RemoveAll(evt => Convert.ToDouble(evt.mStartDateTime.ToString("yyyyMMddHHmmss")) >= toDateInt);
                    // Every event still in range is marked read here, before the device filter,
                    // but only the events that survive the next filter are saved.
                    list.ForEach(evt => evt.isNewEvent = "0");

                    // Device matching uses the name through mNvrName, and != on strings is an
                    // ordinal, case-sensitive comparison.
                    list.RemoveAll(evt => evt.mNvrName != mDeviceDBModel.mDeviceName);
                    // Writes the read flag back for the returned events only, with one storage
                    // call per event.
                    updateData(new List<MxBaseDBClass>(list));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return list;
        }

        /// <summary>
        /// Deletes every live event whose mDeviceUUID matches uuid, one deleteData call each.
        /// Individual delete results are not checked, and nothing is returned.
        /// </summary>
        public void deleteLiveEvent(string uuid)
        {
            try
            {
                Dictionary<string, object> searchFilters = new Dictionary<string, object>
                {
                    { "mDeviceUUID", uuid }
                };
                // The filter is applied by the storage, so only this device's events are loaded.
                List<MxEventsDBModel> ListEvents = this.searchData<MxEventsDBModel>(searchFilters);
                if (ListEvents != null && ListEvents.Any())
                {
                    foreach (MxEventsDBModel obj in ListEvents)
                    {
                        deleteData(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Deletes live events already marked "0" and keeps those still flagged "1"; any other
        /// value is kept too.
        /// </summary>
        public void deleteReadLiveEvent()
        {
            try
            {
                List<MxEventsDBModel> ListEvents = this.searchData<MxEventsDBModel>();
                if (ListEvents != null && ListEvents.Any())
                {
                    foreach (MxEventsDBModel obj in ListEvents)
                    {
                        // Exact string match on "0", the value getLiveEventList and
                        // getLocalRecordingEventList write.
                        if (obj.isNewEvent.Equals("0"))
                        {
                            deleteData(obj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The key is the getTypeName prefix followed by a new GUID in its default 36-character
        /// hyphenated form, so every call yields a different key, even for the same object.
        /// </summary>
        private string generateKeyForObject(object obj)
        {
            return obj.getTypeName<object>() + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Wraps the runtime type's full name, as Type.ToString gives it, in * wildcards. For a
        /// type whose ToString is N.Foo the result is *N.Foo*.
        /// </summary>
        private string generateSearchPatternForObject(object obj)
        {
            return "*" + obj.GetType().ToString() + "*";
        }

        /// <summary>
        /// Same pattern built from a Type instead of an instance, for example *N.Foo* for a type
        /// N.Foo.
        /// </summary>
        private string generateSearchPatternForType(Type type)
        {
            return "*" + type.ToString() + "*";
        }

        /// <summary>
        /// Copies data from the old version folder into the new one, then runs the steps from the
        /// old version upward, one version at a time. The steps are a chain of if blocks: each
        /// block moves intOldVersion on so that the next block can match. For example, old 3 and
        /// new 10 runs the steps to 4, 5, 6, 7, 8, 9 and 10; old 7 and new 10 runs 8, 9 and 10; old
        /// 5 and new 7 runs 6 and 7; old 10 and new 10 runs none.
        /// </summary>
        public void onDatabaseUpgrade(string oldVersion, string newVersion)
        {
            try
            {
                // Both versions are parsed before any file is touched, so a non-numeric version
                // throws here. It is only logged, and nothing is copied or migrated.
                int intOldVersion = Convert.ToInt32(oldVersion);
                int intNewVersion = Convert.ToInt32(newVersion);

                MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : OldVer : {2},  NewVer : {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));
                MxLogger.printLine(LOG_TAG.DEBUG, "OnUpgrade ::::::::; oldVersion: " + oldVersion + "  - newversion: " + newVersion);
                // Version folders sit side by side under mDBPath, for example DBStorage/9 and
                // DBStorage/10 for an upgrade from 9 to 10.
                string oldPath = Path.Combine(this.mDBPath, oldVersion);
                string newPath = Path.Combine(this.mDBPath, newVersion);

                string files = "";
                string destFile = "";

                // Copies only top-level files; subfolders of the old version folder are not
                // copied. The old folder is left in place, and the steps below work on the copies
                // in the new folder.
                if (Directory.Exists(oldPath))
                {
                    foreach (string s in Directory.GetFiles(oldPath))
                    {
                        files = Path.GetFileName(s);
                        destFile = Path.Combine(newPath, files);
                        // Overwrites same-named files in the new folder. File.Copy throws when
                        // that folder does not exist, and the catch below then skips every step.
                        File.Copy(s, destFile, overwrite: true);
                    }
                }

                // The first step has no check on the new version. Any old version below 4 is
                // brought to version 4's layout, and intOldVersion is then set to 4 directly, so
                // versions 1, 2 and 3 all continue from 4.
                if (intOldVersion < 4)
                {
                    MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : Changes from {2} to {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));

                    this.updateDbVersionTo4(newPath);
                    intOldVersion = 4;
                }
                // This step and each one below run only when the chain has reached exactly its
                // starting version and the target is higher, so they run in order and stop at the
                // target.
                if (intOldVersion == 4 && intNewVersion > intOldVersion)
                {
                    MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : Changes from {2} to {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));

                    this.updateDbVersionTo5(newPath);
                    intOldVersion++;
                }
                // The step to 6 also rebuilds the app settings store, not only the device store.
                if (intOldVersion == 5 && intNewVersion > intOldVersion)
                {
                    MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : Changes from {2} to {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));

                    this.updateDbVersionTo6(newPath);
                    intOldVersion++;
                }
                if (intOldVersion == 6 && intNewVersion > intOldVersion)
                {
                    MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : Changes from {2} to {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));

                    this.updateDbVersionTo7(newPath);
                    intOldVersion++;
                }

                // The step to 8 changes only the settings store; the device store passes through
                // unchanged.
                if (intOldVersion == 7 && intNewVersion > intOldVersion)
                {
                    MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : Changes from {2} to {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));

                    this.updateDbVersionTo8(newPath);
                    intOldVersion++;
                }

                if (intOldVersion == 8 && intNewVersion > intOldVersion)
                {
                    MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : Changes from {2} to {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));

                    this.updateDbVersionTo9(newPath);
                    intOldVersion++;
                }


                // Last step in the chain; a target above 10 stops here with intOldVersion at 10.
                if (intOldVersion == 9 && intNewVersion > intOldVersion)
                {
                    MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : Changes from {2} to {3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, intOldVersion, intNewVersion));

                    this.updateDbVersionTo10(newPath);
                    intOldVersion++;
                }

                // Logs the version the chain reached. This equals the target when the target is
                // between 4 and 10 and not below the old version; for example, old 3 and new 12
                // logs 10.
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() intOldVersion :::: " + intOldVersion.ToString() + " New Version :::: " + intNewVersion.ToString());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds the device store in version 4's layout. It reads the copied file line by line,
        /// treats each line as one JSON object, copies the known fields into a fresh
        /// MxDeviceDBModel, and derives or defaults the fields new at this version. The file is
        /// then deleted and the rebuilt records are inserted as one batch with new keys. Unknown
        /// keys are ignored; if the file is absent, nothing changes.
        /// </summary>
        private void updateDbVersionTo4(string newPath)
        {
            try
            {
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() updateDbVersionTo4 called in MXDBHelper:::: ");
                // The store file is named after the type, the same name that searchData builds
                // with typeof(T).Name.
                string path = Path.Combine(newPath, typeof(MxDeviceDBModel).Name);
                if (File.Exists(path))
                {
                    List<MxBaseDBClass> list = new List<MxBaseDBClass>();
                    using (StreamReader reader = new StreamReader(path))
                    {
                        string json;
                        // One record per line. An exception anywhere in this loop, such as from a
                        // malformed line, ends the step in the catch before File.Delete, so the
                        // copied file stays and nothing is inserted.
                        while ((json = reader.ReadLine()) != null)
                        {
                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                            MxDeviceDBModel deviceModel = new MxDeviceDBModel();
                            // Each JSON property is matched by its exact, case-sensitive name.
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                // mStrKey is checked in its own if, outside the else-if chain. The
                                // key is kept on the model here but replaced when insertListData
                                // assigns fresh keys.
                                if (propertyA.Name.Equals("mStrKey"))
                                {
                                    deviceModel.mStrKey = value.ToString();
                                }

                                if (propertyA.Name.Equals("mDeviceUUID"))
                                {
                                    deviceModel.mDeviceUUID = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mDeviceName"))
                                {
                                    deviceModel.mDeviceName = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mUrl"))
                                {
                                    deviceModel.mUrl = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mResolvedIpAddr"))
                                {
                                    deviceModel.mResolvedIpAddr = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mUsrNm"))
                                {
                                    deviceModel.mUsrNm = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mPort"))
                                {
                                    // Integers are parsed from the token's text with
                                    // Convert.ToInt32, so a value with a fraction or a non-number
                                    // throws and ends the step.
                                    deviceModel.mPort = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mPswd"))
                                {
                                    deviceModel.mPswd = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mSession"))
                                {
                                    deviceModel.mSession = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mModel"))
                                {
                                    deviceModel.mModel = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mSWversion"))
                                {
                                    deviceModel.mSWversion = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mCommVersion"))
                                {
                                    deviceModel.mCommVersion = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mCommVersionFlt"))
                                {
                                    deviceModel.mCommVersionFlt = (float)Convert.ToDouble(value);
                                }
                                else if (propertyA.Name.Equals("mSWversionFlt"))
                                {
                                    deviceModel.mSWversionFlt = (float)Convert.ToDouble(value);
                                }
                                else if (propertyA.Name.Equals("mKlvTime"))
                                {
                                    deviceModel.mKlvTime = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mRspTime"))
                                {
                                    deviceModel.mRspTime = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelDeviceType"))
                                {
                                    deviceModel.mModelDeviceType = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mModelDeviceTypeNo"))
                                {
                                    deviceModel.mModelDeviceTypeNo = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelDeviceCat"))
                                {
                                    deviceModel.mModelDeviceCat = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mModelDeviceCatType"))
                                {
                                    deviceModel.mModelDeviceCatType = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelCatNo"))
                                {
                                    deviceModel.mModelCatNo = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelChCnt"))
                                {
                                    deviceModel.mModelChCnt = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbSubStreamSupported"))
                                {
                                    // JToken.ToString gives "True" or "False" for a JSON boolean,
                                    // which Convert.ToBoolean accepts; other text throws.
                                    deviceModel.mbSubStreamSupported = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsPBKTypeMotionSupported"))
                                {
                                    deviceModel.mbIsPBKTypeMotionSupported = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsPBKTypeCosecSupported"))
                                {
                                    deviceModel.mbIsPBKTypeCosecSupported = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsDVRTiModel"))
                                {
                                    deviceModel.mbIsDVRTiModel = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsPlaybackSearchListInAscending"))
                                {
                                    deviceModel.mbIsPlaybackSearchListInAscending = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mIsActive"))
                                {
                                    deviceModel.mIsActive = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mIsSelected"))
                                {
                                    deviceModel.mIsSelected = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mConnectionMode"))
                                {
                                    // The enum is cast from the stored integer without checking
                                    // that it names a defined member.
                                    deviceModel.mConnectionMode = (MxDeviceDBModel.MxDeviceConnectionMode_e)Convert.ToInt32(value);
                                }
                                else if (propertyA.Name.Equals("mChannelList"))
                                {
                                    // ToObject deserializes the nested channel array with
                                    // Json.NET's default rules into MxChannelDBModel items.
                                    deviceModel.mChannelList = value.ToObject<List<MxChannelDBModel>>();
                                }

                                // The assignments from here to the end of the loop body run after
                                // every property, not once per record, so each pass overwrites
                                // them. The values kept are those computed after the last
                                // property; for example, mDeviceIdentifier ends as the final mUrl.
                                deviceModel.mDeviceIdentifier = deviceModel.mUrl;
                                deviceModel.mLocalIP = deviceModel.mResolvedIpAddr;
                                deviceModel.mLocalPort = deviceModel.mPort;
                                deviceModel.mDeviceToken = deviceModel.mDeviceToken;
                                // New connection fields start from fixed values: a disconnected
                                // status, DateTime.MinValue as the last update time, empty
                                // addresses, the MxConstants cloud server port, and the literal
                                // 8000 for the P2P public, client local and client public ports.
                                deviceModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                                deviceModel.mLastUpdatedTime = DateTime.MinValue;

                                deviceModel.mCloudServerIP = String.Empty;
                                deviceModel.mCloudServerPort = MxConstants.CLOUD_SERVER_PORT;

                                deviceModel.mP2PPublicIP = String.Empty;
                                deviceModel.mP2PPublicPort = 8000;

                                deviceModel.mClientLocalIP = String.Empty;
                                deviceModel.mClientLocalPort = 8000;

                                deviceModel.mClientPublicIP = String.Empty;
                                deviceModel.mClientPublicPort = 8000;

                                // Every migrated device starts in TCP mode.
                                deviceModel.mP2PConnectionMode = MxP2PConnectionMode.TCP;

                                // For DEVICE_CONNECTION_MODE_MAC_DNS records, hyphens in the
                                // identifier become colons, so a-b-c becomes a:b:c. Repeating this
                                // on every pass gives the same result because the identifier is
                                // reset from mUrl just before.
                                if (deviceModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_MAC_DNS && !string.IsNullOrEmpty(deviceModel.mDeviceIdentifier))
                                {
                                    deviceModel.mDeviceIdentifier = deviceModel.mDeviceIdentifier.Replace("-", ":");
                                }

                                // Resolved and private endpoint fields start at 0 and empty, and
                                // the preferred network mode starts at AUTO.
                                deviceModel.mResolvedPort = 0;
                                deviceModel.mPrivateIP = string.Empty;
                                deviceModel.mPrivatePort = 0;

                                deviceModel.mPreferredNetworkMode = MxPreferredNetworkMode.AUTO;

                                // Logs the model after every property, so a record with many
                                // fields produces many log lines.
                                MxLogger.printLine(LOG_TAG.DEBUG, string.Format("{0} : {1} : DeviceModelDetail : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, deviceModel));

                            }
                            // Added once per line, after all of that line's properties are
                            // applied.
                            list.Add(deviceModel);
                        }
                    }

                    // Deleted after the using block has closed the reader. If the insert below
                    // then fails, insertListData logs the error and these records are not written
                    // back.
                    File.Delete(path);
                    // Batch insert under the first record's type name. An empty file gives an
                    // empty list, so nothing is written.
                    this.insertListData(list);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The same read, rebuild, delete and insert pass over the device store as the step to 4,
        /// but the version 4 fields are now read from the file instead of derived. The old keys
        /// mPublicIP and mPublicPort are read into mP2PPublicIP and mP2PPublicPort. After each
        /// property it fills empty identifier and local IP fields, copies mPort into mLocalPort
        /// when the local port is 8000, and resets the status, time, connection mode and network
        /// fields.
        /// </summary>
        private void updateDbVersionTo5(string newPath)
        {
            try
            {
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() updateDbVersionTo5 called in MXDBHelper:::: ");
                // Reads the device file already rewritten by the step to 4 when that step ran in
                // the same upgrade.
                string path = Path.Combine(newPath, typeof(MxDeviceDBModel).Name);
                if (File.Exists(path))
                {
                    List<MxBaseDBClass> list = new List<MxBaseDBClass>();
                    using (StreamReader reader = new StreamReader(path))
                    {
                        string json;
                        while ((json = reader.ReadLine()) != null)
                        {
                            // Each line is parsed on its own; the cast to JToken below lets its
                            // properties be walked.
                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                            MxDeviceDBModel deviceModel = new MxDeviceDBModel();
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                // The stored key is read, but insertListData replaces it with a
                                // fresh one at the end of this step.
                                if (propertyA.Name.Equals("mStrKey"))
                                {
                                    deviceModel.mStrKey = value.ToString();
                                }

                                if (propertyA.Name.Equals("mDeviceUUID"))
                                {
                                    deviceModel.mDeviceUUID = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mDeviceName"))
                                {
                                    deviceModel.mDeviceName = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mUrl"))
                                {
                                    deviceModel.mUrl = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mResolvedIpAddr"))
                                {
                                    deviceModel.mResolvedIpAddr = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mUsrNm"))
                                {
                                    deviceModel.mUsrNm = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mPort"))
                                {
                                    deviceModel.mPort = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mPswd"))
                                {
                                    deviceModel.mPswd = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mSession"))
                                {
                                    deviceModel.mSession = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mModel"))
                                {
                                    deviceModel.mModel = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mSWversion"))
                                {
                                    deviceModel.mSWversion = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mCommVersion"))
                                {
                                    deviceModel.mCommVersion = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mCommVersionFlt"))
                                {
                                    deviceModel.mCommVersionFlt = (float)Convert.ToDouble(value);
                                }
                                else if (propertyA.Name.Equals("mSWversionFlt"))
                                {
                                    deviceModel.mSWversionFlt = (float)Convert.ToDouble(value);
                                }
                                else if (propertyA.Name.Equals("mKlvTime"))
                                {
                                    deviceModel.mKlvTime = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mRspTime"))
                                {
                                    deviceModel.mRspTime = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelDeviceType"))
                                {
                                    deviceModel.mModelDeviceType = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mModelDeviceTypeNo"))
                                {
                                    deviceModel.mModelDeviceTypeNo = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelDeviceCat"))
                                {
                                    deviceModel.mModelDeviceCat = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mModelDeviceCatType"))
                                {
                                    deviceModel.mModelDeviceCatType = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelCatNo"))
                                {
                                    deviceModel.mModelCatNo = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mModelChCnt"))
                                {
                                    deviceModel.mModelChCnt = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbSubStreamSupported"))
                                {
                                    deviceModel.mbSubStreamSupported = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsPBKTypeMotionSupported"))
                                {
                                    deviceModel.mbIsPBKTypeMotionSupported = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsPBKTypeCosecSupported"))
                                {
                                    deviceModel.mbIsPBKTypeCosecSupported = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsDVRTiModel"))
                                {
                                    deviceModel.mbIsDVRTiModel = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mbIsPlaybackSearchListInAscending"))
                                {
                                    deviceModel.mbIsPlaybackSearchListInAscending = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mIsActive"))
                                {
                                    deviceModel.mIsActive = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mIsSelected"))
                                {
                                    deviceModel.mIsSelected = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mConnectionMode"))
                                {
                                    deviceModel.mConnectionMode = (MxDeviceDBModel.MxDeviceConnectionMode_e)Convert.ToInt32(value);
                                }
                                else if (propertyA.Name.Equals("mChannelList"))
                                {
                                    deviceModel.mChannelList = value.ToObject<List<MxChannelDBModel>>();
                                }
                                else if (propertyA.Name.Equals("mDeviceIdentifier"))
                                {
                                    deviceModel.mDeviceIdentifier = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mDeviceToken"))
                                {
                                    deviceModel.mDeviceToken = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mLocalIP"))
                                {
                                    deviceModel.mLocalIP = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mLocalPort"))
                                {
                                    deviceModel.mLocalPort = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mCloudServerIP"))
                                {
                                    deviceModel.mCloudServerIP = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mCloudServerPort"))
                                {
                                    deviceModel.mCloudServerPort = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mPublicIP"))
                                {
                                    deviceModel.mP2PPublicIP = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mPublicPort"))
                                {
                                    deviceModel.mP2PPublicPort = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mClientLocalIP"))
                                {
                                    deviceModel.mClientLocalIP = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mClientLocalPort"))
                                {
                                    deviceModel.mClientLocalPort = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mClientPublicIP"))
                                {
                                    deviceModel.mClientPublicIP = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mClientPublicPort"))
                                {
                                    deviceModel.mClientPublicPort = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mP2PConnectionMode"))
                                {
                                    // Read here, but set to TCP a few lines below on every pass,
                                    // so the stored value does not survive this step.
                                    deviceModel.mP2PConnectionMode = (MxP2PConnectionMode)Convert.ToByte(value);
                                }

                                // Fallbacks apply only when the field is empty, so a stored
                                // identifier or local IP is kept. For example, an empty
                                // mDeviceIdentifier with mUrl "host" becomes "host".
                                if (string.IsNullOrEmpty(deviceModel.mDeviceIdentifier))
                                {
                                    deviceModel.mDeviceIdentifier = deviceModel.mUrl;
                                }

                                if (string.IsNullOrEmpty(deviceModel.mLocalIP))
                                {
                                    deviceModel.mLocalIP = deviceModel.mResolvedIpAddr;
                                }

                                // Compares the local port's text with "8000". When they match,
                                // mLocalPort takes mPort, so mPort 9000 gives mLocalPort 9000; any
                                // other local port is kept.
                                string strLocalPort = deviceModel.mLocalPort.ToString();
                                short sDevicePort = 8000;
                                if (strLocalPort.Equals(sDevicePort.ToString()))
                                {
                                    if (!string.IsNullOrEmpty(deviceModel.mPort.ToString()))
                                    {
                                        deviceModel.mLocalPort = deviceModel.mPort;
                                    }
                                }

                                if (deviceModel.mLocalPort.Equals("0"))
                                {
                                    deviceModel.mLocalPort = 8000;
                                }

                                // These reset on every record, whatever the file held.
                                deviceModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                                deviceModel.mLastUpdatedTime = DateTime.MinValue;
                                deviceModel.mP2PConnectionMode = MxP2PConnectionMode.TCP;

                                // The same hyphen-to-colon rewrite as in the step to 4. Repeating
                                // it on each pass changes nothing after the first.
                                if (deviceModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_MAC_DNS && !string.IsNullOrEmpty(deviceModel.mDeviceIdentifier))
                                {
                                    deviceModel.mDeviceIdentifier = deviceModel.mDeviceIdentifier.Replace("-", ":");
                                }

                                deviceModel.mResolvedPort = 0;
                                deviceModel.mPrivateIP = string.Empty;
                                deviceModel.mPrivatePort = 0;

                                deviceModel.mPreferredNetworkMode = MxPreferredNetworkMode.AUTO;
                                // Every migrated device starts with PUBLIC as its last connected
                                // network.
                                deviceModel.mLastConnectedNetwork = MxPreferredNetworkMode.PUBLIC;
                            }
                            // One model per line, added after all of that line's properties.
                            list.Add(deviceModel);
                        }
                    }

                    // The file is removed only after the reader is closed, then rewritten by the
                    // batch insert.
                    File.Delete(path);
                    this.insertListData(list);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Two passes. The device store is rebuilt with a switch over all fields known at version
        /// 5, and the new mDeviceMAC and mIsPushNotificationEnable fields start as empty and false.
        /// The app settings store is then rebuilt the same way, with mNotificationToken starting
        /// empty. Each store is handled only if its file exists and is deleted and rewritten on its
        /// own, so a failure in the second pass leaves the first one done.
        /// </summary>
        private void updateDbVersionTo6(string newPath)
        {
            try
            {
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() updateDbVersionTo6 called in MXDBHelper:::: ");

                // Device store path inside the new version folder.
                string path = Path.Combine(newPath, typeof(MxDeviceDBModel).Name);
                if (File.Exists(path))
                {
                    List<MxBaseDBClass> list = new List<MxBaseDBClass>();
                    using (StreamReader reader = new StreamReader(path))
                    {
                        string json;
                        while ((json = reader.ReadLine()) != null)
                        {
                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                            MxDeviceDBModel deviceModel = new MxDeviceDBModel();
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                // The switch matches exact names like the earlier if chain.
                                // mStrKey has no case here, so the stored key is dropped;
                                // insertListData supplies a new one either way.
                                switch (Name)
                                {
                                    case "mDeviceUUID":
                                        deviceModel.mDeviceUUID = value.ToString();
                                        break;

                                    case "mDeviceName":
                                        deviceModel.mDeviceName = value.ToString();
                                        break;

                                    case "mUrl":
                                        deviceModel.mUrl = value.ToString();
                                        break;

                                    case "mPort":
                                        deviceModel.mPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mResolvedIpAddr":
                                        deviceModel.mResolvedIpAddr = value.ToString();
                                        break;

                                    // Fields added at version 5 are read from the file from here
                                    // on, rather than reset.
                                    case "mResolvedPort":
                                        deviceModel.mResolvedPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mPrivateIP":
                                        deviceModel.mPrivateIP = value.ToString();
                                        break;

                                    case "mPrivatePort":
                                        deviceModel.mPrivatePort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceIdentifier":
                                        deviceModel.mDeviceIdentifier = value.ToString();
                                        break;

                                    case "mLocalIP":
                                        deviceModel.mLocalIP = value.ToString();
                                        break;

                                    case "mLocalPort":
                                        deviceModel.mLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mUsrNm":
                                        deviceModel.mUsrNm = value.ToString();
                                        break;

                                    case "mPswd":
                                        deviceModel.mPswd = value.ToString();
                                        break;

                                    case "mSession":
                                        deviceModel.mSession = value.ToString();
                                        break;

                                    case "mModel":
                                        deviceModel.mModel = value.ToString();
                                        break;

                                    case "mSWversion":
                                        deviceModel.mSWversion = value.ToString();
                                        break;

                                    case "mCommVersion":
                                        deviceModel.mCommVersion = value.ToString();
                                        break;

                                    case "mCommVersionFlt":
                                        deviceModel.mCommVersionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mSWversionFlt":
                                        deviceModel.mSWversionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mKlvTime":
                                        deviceModel.mKlvTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mRspTime":
                                        deviceModel.mRspTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceType":
                                        deviceModel.mModelDeviceType = value.ToString();
                                        break;

                                    case "mModelDeviceTypeNo":
                                        deviceModel.mModelDeviceTypeNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceCat":
                                        deviceModel.mModelDeviceCat = value.ToString();
                                        break;

                                    case "mModelDeviceCatType":
                                        deviceModel.mModelDeviceCatType = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelCatNo":
                                        deviceModel.mModelCatNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelChCnt":
                                        deviceModel.mModelChCnt = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mbSubStreamSupported":
                                        deviceModel.mbSubStreamSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeMotionSupported":
                                        deviceModel.mbIsPBKTypeMotionSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeCosecSupported":
                                        deviceModel.mbIsPBKTypeCosecSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsDVRTiModel":
                                        deviceModel.mbIsDVRTiModel = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPlaybackSearchListInAscending":
                                        deviceModel.mbIsPlaybackSearchListInAscending = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsActive":
                                        deviceModel.mIsActive = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsSelected":
                                        deviceModel.mIsSelected = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mConnectionMode":
                                        deviceModel.mConnectionMode = (MxDeviceDBModel.MxDeviceConnectionMode_e)Convert.ToInt32(value);
                                        break;

                                    case "mChannelList":
                                        // Nested channel lists are carried over unchanged through
                                        // ToObject.
                                        deviceModel.mChannelList = value.ToObject<List<MxChannelDBModel>>();
                                        break;

                                    case "mP2PPublicIP":
                                        deviceModel.mP2PPublicIP = value.ToString();
                                        break;

                                    case "mP2PPublicPort":
                                        deviceModel.mP2PPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mCloudServerIP":
                                        deviceModel.mCloudServerIP = value.ToString();
                                        break;

                                    case "mCloudServerPort":
                                        deviceModel.mCloudServerPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceToken":
                                        deviceModel.mDeviceToken = value.ToString();
                                        break;

                                    case "mClientLocalIP":
                                        deviceModel.mClientLocalIP = value.ToString();
                                        break;

                                    case "mClientLocalPort":
                                        deviceModel.mClientLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mClientPublicIP":
                                        deviceModel.mClientPublicIP = value.ToString();
                                        break;

                                    case "mClientPublicPort":
                                        deviceModel.mClientPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mP2PDeviceStatus":
                                        // The stored status integer is cast to DEVICE_STATUS
                                        // without a range check.
                                        deviceModel.mP2PDeviceStatus = (MxDeviceManager.DEVICE_STATUS)Convert.ToInt32(value);
                                        break;

                                    // The stored time is ignored; every record restarts at
                                    // DateTime.MinValue.
                                    case "mLastUpdatedTime":
                                        deviceModel.mLastUpdatedTime = DateTime.MinValue;
                                        break;

                                    case "mP2PConnectionMode":
                                        // Unlike the step to 5, the stored connection mode is kept
                                        // here, since nothing overwrites it afterwards.
                                        deviceModel.mP2PConnectionMode = (MxP2PConnectionMode)Convert.ToByte(value);
                                        break;

                                    case "mPreferredNetworkMode":
                                        deviceModel.mPreferredNetworkMode = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceHasAutoSwitchNetworkDetails":
                                        deviceModel.mDeviceHasAutoSwitchNetworkDetails = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mLastConnectedNetwork":
                                        deviceModel.mLastConnectedNetwork = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;
                                }

                                // Reset after every property, so these two fields end empty and
                                // false on each record.
                                deviceModel.mDeviceMAC = string.Empty;
                                deviceModel.mIsPushNotificationEnable = false;
                            }

                            // Added once per line after all its properties are applied.
                            list.Add(deviceModel);
                        }
                    }

                    // Deleted before the insert; a failed insert is logged inside insertListData
                    // and leaves the device store without these records.
                    File.Delete(path);
                    this.insertListData(list);
                }

                // Second store in this step; it runs even when the device file was absent.
                string appSettingsDBPath = Path.Combine(newPath, typeof(MxDBAppSettingsModel).Name);
                if (File.Exists(appSettingsDBPath))
                {
                    List<MxBaseDBClass> list = new List<MxBaseDBClass>();
                    using (StreamReader reader = new StreamReader(appSettingsDBPath))
                    {
                        string json;
                        while ((json = reader.ReadLine()) != null)
                        {
                            // Logs each raw settings line at INFO level before parsing.
                            MxLogger.printLine(LOG_TAG.INFO, json.ToString());

                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                            MxDBAppSettingsModel appSettingsModel = new MxDBAppSettingsModel();
                            // Only mDeviceUUID, mLatestLocalPort and enableLog are copied; other
                            // keys in the line are dropped.
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                switch (Name)
                                {
                                    case "mDeviceUUID":
                                        appSettingsModel.mDeviceUUID = value.ToString();
                                        break;

                                    case "mLatestLocalPort":
                                        appSettingsModel.mLatestLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "enableLog":
                                        appSettingsModel.enableLog = Convert.ToBoolean(value.ToString());
                                        break;
                                }

                                // mNotificationToken starts empty; getFCMToken returns
                                // string.Empty for it until a token is saved.
                                appSettingsModel.mNotificationToken = string.Empty;
                            }

                            // One app settings model per line; a file with several lines yields
                            // several records.
                            list.Add(appSettingsModel);
                        }
                    }

                    // The settings file is deleted after the reader closes, then rewritten through
                    // insertListData with new keys.
                    File.Delete(appSettingsDBPath);
                    this.insertListData(list);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds the device store again, now also reading mDeviceMAC and
        /// mIsPushNotificationEnable, and starts the new mDeviceType field as empty on every
        /// record. No other store is touched.
        /// </summary>
        private void updateDbVersionTo7(string newPath)
        {
            try
            {
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() updateDbVersionTo7 called in MXDBHelper:::: ");

                // Only the device store changes at version 7.
                string deviceDBPath = Path.Combine(newPath, typeof(MxDeviceDBModel).Name);
                if (File.Exists(deviceDBPath))
                {
                    List<MxBaseDBClass> list = new List<MxBaseDBClass>();
                    using (StreamReader reader = new StreamReader(deviceDBPath))
                    {
                        string json;
                        while ((json = reader.ReadLine()) != null)
                        {
                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                            MxDeviceDBModel deviceModel = new MxDeviceDBModel();
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                // Same exact-name switch as the step to 6, with the version 6
                                // fields added as cases.
                                switch (Name)
                                {
                                    case "mDeviceUUID":
                                        deviceModel.mDeviceUUID = value.ToString();
                                        break;

                                    case "mDeviceName":
                                        deviceModel.mDeviceName = value.ToString();
                                        break;

                                    case "mUrl":
                                        deviceModel.mUrl = value.ToString();
                                        break;

                                    case "mPort":
                                        deviceModel.mPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mResolvedIpAddr":
                                        deviceModel.mResolvedIpAddr = value.ToString();
                                        break;

                                    case "mResolvedPort":
                                        deviceModel.mResolvedPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mPrivateIP":
                                        deviceModel.mPrivateIP = value.ToString();
                                        break;

                                    case "mPrivatePort":
                                        deviceModel.mPrivatePort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceIdentifier":
                                        deviceModel.mDeviceIdentifier = value.ToString();
                                        break;

                                    case "mLocalIP":
                                        deviceModel.mLocalIP = value.ToString();
                                        break;

                                    case "mLocalPort":
                                        deviceModel.mLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mUsrNm":
                                        deviceModel.mUsrNm = value.ToString();
                                        break;

                                    case "mPswd":
                                        deviceModel.mPswd = value.ToString();
                                        break;

                                    case "mSession":
                                        deviceModel.mSession = value.ToString();
                                        break;

                                    case "mModel":
                                        deviceModel.mModel = value.ToString();
                                        break;

                                    case "mSWversion":
                                        deviceModel.mSWversion = value.ToString();
                                        break;

                                    case "mCommVersion":
                                        deviceModel.mCommVersion = value.ToString();
                                        break;

                                    case "mCommVersionFlt":
                                        deviceModel.mCommVersionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mSWversionFlt":
                                        deviceModel.mSWversionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mKlvTime":
                                        deviceModel.mKlvTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mRspTime":
                                        deviceModel.mRspTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceType":
                                        deviceModel.mModelDeviceType = value.ToString();
                                        break;

                                    case "mModelDeviceTypeNo":
                                        deviceModel.mModelDeviceTypeNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceCat":
                                        deviceModel.mModelDeviceCat = value.ToString();
                                        break;

                                    case "mModelDeviceCatType":
                                        deviceModel.mModelDeviceCatType = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelCatNo":
                                        deviceModel.mModelCatNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelChCnt":
                                        deviceModel.mModelChCnt = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mbSubStreamSupported":
                                        deviceModel.mbSubStreamSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeMotionSupported":
                                        deviceModel.mbIsPBKTypeMotionSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeCosecSupported":
                                        deviceModel.mbIsPBKTypeCosecSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsDVRTiModel":
                                        deviceModel.mbIsDVRTiModel = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPlaybackSearchListInAscending":
                                        deviceModel.mbIsPlaybackSearchListInAscending = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsActive":
                                        deviceModel.mIsActive = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsSelected":
                                        deviceModel.mIsSelected = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mConnectionMode":
                                        deviceModel.mConnectionMode = (MxDeviceDBModel.MxDeviceConnectionMode_e)Convert.ToInt32(value);
                                        break;

                                    case "mChannelList":
                                        deviceModel.mChannelList = value.ToObject<List<MxChannelDBModel>>();
                                        break;

                                    case "mP2PPublicIP":
                                        deviceModel.mP2PPublicIP = value.ToString();
                                        break;

                                    case "mP2PPublicPort":
                                        deviceModel.mP2PPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mCloudServerIP":
                                        deviceModel.mCloudServerIP = value.ToString();
                                        break;

                                    case "mCloudServerPort":
                                        deviceModel.mCloudServerPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceToken":
                                        deviceModel.mDeviceToken = value.ToString();
                                        break;

                                    case "mClientLocalIP":
                                        deviceModel.mClientLocalIP = value.ToString();
                                        break;

                                    case "mClientLocalPort":
                                        deviceModel.mClientLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mClientPublicIP":
                                        deviceModel.mClientPublicIP = value.ToString();
                                        break;

                                    case "mClientPublicPort":
                                        deviceModel.mClientPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mP2PDeviceStatus":
                                        deviceModel.mP2PDeviceStatus = (MxDeviceManager.DEVICE_STATUS)Convert.ToInt32(value);
                                        break;

                                    case "mLastUpdatedTime":
                                        deviceModel.mLastUpdatedTime = DateTime.MinValue;
                                        break;

                                    case "mP2PConnectionMode":
                                        deviceModel.mP2PConnectionMode = (MxP2PConnectionMode)Convert.ToByte(value);
                                        break;

                                    case "mPreferredNetworkMode":
                                        deviceModel.mPreferredNetworkMode = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceHasAutoSwitchNetworkDetails":
                                        deviceModel.mDeviceHasAutoSwitchNetworkDetails = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mLastConnectedNetwork":
                                        deviceModel.mLastConnectedNetwork = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;

                                    // Fields added at version 6 are now read, so the values set
                                    // there carry forward.
                                    case "mDeviceMAC":
                                        deviceModel.mDeviceMAC = value.ToString();
                                        break;

                                    case "mIsPushNotificationEnable":
                                        deviceModel.mIsPushNotificationEnable = Convert.ToBoolean(value.ToString());
                                        break;
                                }

                                // Set after every property, so mDeviceType is empty on each
                                // migrated record.
                                deviceModel.mDeviceType = string.Empty;
                            }

                            // One record per line, added after all of its properties.
                            list.Add(deviceModel);
                        }
                    }

                    // File removed after the reader is closed; the batch insert below writes the
                    // records back with new keys.
                    File.Delete(deviceDBPath);
                    this.insertListData(list);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds the settings store as a single record. All lines of the file are merged into
        /// one MxSettingInfoDBModal, with later lines overwriting earlier ones, and that one model
        /// is inserted. Two fields are reset rather than copied when their key is present:
        /// mDefaultview becomes FIT_TO_WINDOW and mSequenceTimeIntervalList becomes 10, 20, 30, 40,
        /// 50, 60. Fields whose keys are absent keep the values the model's constructor gives them.
        /// </summary>
        private void updateDbVersionTo8(string newPath)
        {
            try
            {
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() updateDbVersionTo8 called in MXDBHelper:::: ");

                // Settings store path, named after MxSettingInfoDBModal.
                string settingInfoDBPath = Path.Combine(newPath, typeof(MxSettingInfoDBModal).Name);
                if (File.Exists(settingInfoDBPath))
                {
                    // Created once outside the loop, which is what merges several lines into one
                    // record.
                    MxSettingInfoDBModal settingInfoModel = new MxSettingInfoDBModal();
                    using (StreamReader reader = new StreamReader(settingInfoDBPath))
                    {
                        string json;
                        // Every line updates the same model, so for a repeated key the last line
                        // wins.
                        while ((json = reader.ReadLine()) != null)
                        {
                            MxLogger.printLine(LOG_TAG.INFO, json.ToString());

                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);

                            // Properties are matched by exact name; unmatched keys are only
                            // logged.
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                // Only the presence of the key matters; its stored value is not
                                // read.
                                if (propertyA.Name.Equals("mDefaultview"))
                                {
                                    settingInfoModel.mDefaultview = Default_View.FIT_TO_WINDOW;
                                }
                                else if (propertyA.Name.Equals("mMostFavouriteId"))
                                {
                                    settingInfoModel.mMostFavouriteId = value.ToString();
                                }
                                else if (propertyA.Name.Equals("mDefaultMode"))
                                {
                                    // mDefaultMode is cast from the stored integer to MxPageMode
                                    // without a range check.
                                    settingInfoModel.mDefaultMode = (MxPageMode)Convert.ToInt32(value);
                                }
                                else if (propertyA.Name.Equals("mIsCaptionWindowEnable"))
                                {
                                    settingInfoModel.mIsCaptionWindowEnable = Convert.ToBoolean(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mPreferredSequenceTimeIntervalIndex"))
                                {
                                    // The stored index is copied unchanged; valid positions in the
                                    // new six-entry list are 0 to 5.
                                    settingInfoModel.mPreferredSequenceTimeIntervalIndex = Convert.ToInt32(value.ToString());
                                }
                                else if (propertyA.Name.Equals("mSequenceTimeIntervalList"))
                                {
                                    // The stored interval list is replaced, not read, whenever its
                                    // key is present.
                                    settingInfoModel.mSequenceTimeIntervalList = new int[] { 10, 20, 30, 40, 50, 60 };
                                }

                                // Logs each property name and value at INFO level.
                                MxLogger.printLine(LOG_TAG.INFO, "Name : " + Name + "====value : " + value.ToString());

                            }
                        }
                    }

                    // Deleted after the reader closes; the merged model is then written back as
                    // one record.
                    File.Delete(settingInfoDBPath);
                    // A single insertData call, so the merged model gets one fresh key. A file
                    // that exists but has no lines still inserts a default model here.
                    this.insertData(settingInfoModel);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds the device store, now also reading mDeviceType, and sets the relay fields added
        /// at this version to off, empty or zero on every record.
        /// </summary>
        private void updateDbVersionTo9(string newPath)
        {
            try
            {
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() updateDbVersionTo7 called in MXDBHelper:::: ");

                // Only the device store changes at version 9.
                string deviceDBPath = Path.Combine(newPath, typeof(MxDeviceDBModel).Name);
                if (File.Exists(deviceDBPath))
                {
                    List<MxBaseDBClass> list = new List<MxBaseDBClass>();
                    using (StreamReader reader = new StreamReader(deviceDBPath))
                    {
                        string json;
                        while ((json = reader.ReadLine()) != null)
                        {
                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                            MxDeviceDBModel deviceModel = new MxDeviceDBModel();
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                // Same exact-name switch as the step to 7, with mDeviceType added.
                                switch (Name)
                                {
                                    case "mDeviceUUID":
                                        deviceModel.mDeviceUUID = value.ToString();
                                        break;

                                    case "mDeviceName":
                                        deviceModel.mDeviceName = value.ToString();
                                        break;

                                    case "mUrl":
                                        deviceModel.mUrl = value.ToString();
                                        break;

                                    case "mPort":
                                        deviceModel.mPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mResolvedIpAddr":
                                        deviceModel.mResolvedIpAddr = value.ToString();
                                        break;

                                    case "mResolvedPort":
                                        deviceModel.mResolvedPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mPrivateIP":
                                        deviceModel.mPrivateIP = value.ToString();
                                        break;

                                    case "mPrivatePort":
                                        deviceModel.mPrivatePort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceIdentifier":
                                        deviceModel.mDeviceIdentifier = value.ToString();
                                        break;

                                    case "mLocalIP":
                                        deviceModel.mLocalIP = value.ToString();
                                        break;

                                    case "mLocalPort":
                                        deviceModel.mLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mUsrNm":
                                        deviceModel.mUsrNm = value.ToString();
                                        break;

                                    case "mPswd":
                                        deviceModel.mPswd = value.ToString();
                                        break;

                                    case "mSession":
                                        deviceModel.mSession = value.ToString();
                                        break;

                                    case "mModel":
                                        deviceModel.mModel = value.ToString();
                                        break;

                                    case "mSWversion":
                                        deviceModel.mSWversion = value.ToString();
                                        break;

                                    case "mCommVersion":
                                        deviceModel.mCommVersion = value.ToString();
                                        break;

                                    case "mCommVersionFlt":
                                        deviceModel.mCommVersionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mSWversionFlt":
                                        deviceModel.mSWversionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mKlvTime":
                                        deviceModel.mKlvTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mRspTime":
                                        deviceModel.mRspTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceType":
                                        deviceModel.mModelDeviceType = value.ToString();
                                        break;

                                    case "mModelDeviceTypeNo":
                                        deviceModel.mModelDeviceTypeNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceCat":
                                        deviceModel.mModelDeviceCat = value.ToString();
                                        break;

                                    case "mModelDeviceCatType":
                                        deviceModel.mModelDeviceCatType = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelCatNo":
                                        deviceModel.mModelCatNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelChCnt":
                                        deviceModel.mModelChCnt = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mbSubStreamSupported":
                                        deviceModel.mbSubStreamSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeMotionSupported":
                                        deviceModel.mbIsPBKTypeMotionSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeCosecSupported":
                                        deviceModel.mbIsPBKTypeCosecSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsDVRTiModel":
                                        deviceModel.mbIsDVRTiModel = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPlaybackSearchListInAscending":
                                        deviceModel.mbIsPlaybackSearchListInAscending = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsActive":
                                        deviceModel.mIsActive = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsSelected":
                                        deviceModel.mIsSelected = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mConnectionMode":
                                        deviceModel.mConnectionMode = (MxDeviceDBModel.MxDeviceConnectionMode_e)Convert.ToInt32(value);
                                        break;

                                    case "mChannelList":
                                        deviceModel.mChannelList = value.ToObject<List<MxChannelDBModel>>();
                                        break;

                                    case "mP2PPublicIP":
                                        deviceModel.mP2PPublicIP = value.ToString();
                                        break;

                                    case "mP2PPublicPort":
                                        deviceModel.mP2PPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mCloudServerIP":
                                        deviceModel.mCloudServerIP = value.ToString();
                                        break;

                                    case "mCloudServerPort":
                                        deviceModel.mCloudServerPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceToken":
                                        deviceModel.mDeviceToken = value.ToString();
                                        break;

                                    case "mClientLocalIP":
                                        deviceModel.mClientLocalIP = value.ToString();
                                        break;

                                    case "mClientLocalPort":
                                        deviceModel.mClientLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mClientPublicIP":
                                        deviceModel.mClientPublicIP = value.ToString();
                                        break;

                                    case "mClientPublicPort":
                                        deviceModel.mClientPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mP2PDeviceStatus":
                                        deviceModel.mP2PDeviceStatus = (MxDeviceManager.DEVICE_STATUS)Convert.ToInt32(value);
                                        break;

                                    case "mLastUpdatedTime":
                                        deviceModel.mLastUpdatedTime = DateTime.MinValue;
                                        break;

                                    case "mP2PConnectionMode":
                                        deviceModel.mP2PConnectionMode = (MxP2PConnectionMode)Convert.ToByte(value);
                                        break;

                                    case "mPreferredNetworkMode":
                                        deviceModel.mPreferredNetworkMode = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceHasAutoSwitchNetworkDetails":
                                        deviceModel.mDeviceHasAutoSwitchNetworkDetails = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mLastConnectedNetwork":
                                        deviceModel.mLastConnectedNetwork = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceMAC":
                                        deviceModel.mDeviceMAC = value.ToString();
                                        break;

                                    case "mIsPushNotificationEnable":
                                        deviceModel.mIsPushNotificationEnable = Convert.ToBoolean(value.ToString());
                                        break;

                                    // mDeviceType, started empty by the step to 7, is now read
                                    // from the file.
                                    case "mDeviceType":
                                        deviceModel.mDeviceType = value.ToString();
                                        break;
                                }

                                // Applied after every property, so these seven fields end at
                                // false, empty or 0 on each migrated device, whatever the file
                                // holds.
                                deviceModel.mIsFallbackToRelayEnable = false;
                                deviceModel.mDeviceFallbackEnable = false;
                                deviceModel.mRelayServerIp = String.Empty;
                                deviceModel.mRelayServerPort = 0;
                                deviceModel.mClientModel = String.Empty;
                                deviceModel.mClientConnMode = String.Empty;
                                deviceModel.mCurrentModeRelay = false;
                            }

                            // Added once per line after all its properties.
                            list.Add(deviceModel);
                        }
                    }

                    // Deleted after the reader closes, then rewritten by the batch insert with new
                    // keys.
                    File.Delete(deviceDBPath);
                    this.insertListData(list);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds the device store, reading every field including the relay fields added at
        /// version 9, then forces mIsFallbackToRelayEnable to true.
        /// </summary>
        private void updateDbVersionTo10(string newPath)
        {
            try
            {
                MxLogger.printLine(LOG_TAG.DEBUG, "MxSightDBHelper() updateDbVersionTo10 called in MXDBHelper:::: ");

                // Only the device store changes at version 10.
                string deviceDBPath = Path.Combine(newPath, typeof(MxDeviceDBModel).Name);
                if (File.Exists(deviceDBPath))
                {
                    List<MxBaseDBClass> list = new List<MxBaseDBClass>();
                    using (StreamReader reader = new StreamReader(deviceDBPath))
                    {
                        string json;
                        while ((json = reader.ReadLine()) != null)
                        {
                            dynamic jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                            MxDeviceDBModel deviceModel = new MxDeviceDBModel();
                            foreach (var smProperty in (JToken)jsonObject)
                            {
                                JProperty propertyA = (JProperty)smProperty;
                                string Name = propertyA.Name;
                                JToken value = propertyA.Value;

                                // Same exact-name switch as the step to 9, with the relay fields
                                // added as cases.
                                switch (Name)
                                {
                                    case "mDeviceUUID":
                                        deviceModel.mDeviceUUID = value.ToString();
                                        break;

                                    case "mDeviceName":
                                        deviceModel.mDeviceName = value.ToString();
                                        break;

                                    case "mUrl":
                                        deviceModel.mUrl = value.ToString();
                                        break;

                                    case "mPort":
                                        deviceModel.mPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mResolvedIpAddr":
                                        deviceModel.mResolvedIpAddr = value.ToString();
                                        break;

                                    case "mResolvedPort":
                                        deviceModel.mResolvedPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mPrivateIP":
                                        deviceModel.mPrivateIP = value.ToString();
                                        break;

                                    case "mPrivatePort":
                                        deviceModel.mPrivatePort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceIdentifier":
                                        deviceModel.mDeviceIdentifier = value.ToString();
                                        break;

                                    case "mLocalIP":
                                        deviceModel.mLocalIP = value.ToString();
                                        break;

                                    case "mLocalPort":
                                        deviceModel.mLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mUsrNm":
                                        deviceModel.mUsrNm = value.ToString();
                                        break;

                                    case "mPswd":
                                        deviceModel.mPswd = value.ToString();
                                        break;

                                    case "mSession":
                                        deviceModel.mSession = value.ToString();
                                        break;

                                    case "mModel":
                                        deviceModel.mModel = value.ToString();
                                        break;

                                    case "mSWversion":
                                        deviceModel.mSWversion = value.ToString();
                                        break;

                                    case "mCommVersion":
                                        deviceModel.mCommVersion = value.ToString();
                                        break;

                                    case "mCommVersionFlt":
                                        deviceModel.mCommVersionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mSWversionFlt":
                                        deviceModel.mSWversionFlt = (float)Convert.ToDouble(value);
                                        break;

                                    case "mKlvTime":
                                        deviceModel.mKlvTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mRspTime":
                                        deviceModel.mRspTime = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceType":
                                        deviceModel.mModelDeviceType = value.ToString();
                                        break;

                                    case "mModelDeviceTypeNo":
                                        deviceModel.mModelDeviceTypeNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelDeviceCat":
                                        deviceModel.mModelDeviceCat = value.ToString();
                                        break;

                                    case "mModelDeviceCatType":
                                        deviceModel.mModelDeviceCatType = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelCatNo":
                                        deviceModel.mModelCatNo = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mModelChCnt":
                                        deviceModel.mModelChCnt = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mbSubStreamSupported":
                                        deviceModel.mbSubStreamSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeMotionSupported":
                                        deviceModel.mbIsPBKTypeMotionSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPBKTypeCosecSupported":
                                        deviceModel.mbIsPBKTypeCosecSupported = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsDVRTiModel":
                                        deviceModel.mbIsDVRTiModel = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mbIsPlaybackSearchListInAscending":
                                        deviceModel.mbIsPlaybackSearchListInAscending = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsActive":
                                        deviceModel.mIsActive = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mIsSelected":
                                        deviceModel.mIsSelected = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mConnectionMode":
                                        deviceModel.mConnectionMode = (MxDeviceDBModel.MxDeviceConnectionMode_e)Convert.ToInt32(value);
                                        break;

                                    case "mChannelList":
                                        deviceModel.mChannelList = value.ToObject<List<MxChannelDBModel>>();
                                        break;

                                    case "mP2PPublicIP":
                                        deviceModel.mP2PPublicIP = value.ToString();
                                        break;

                                    case "mP2PPublicPort":
                                        deviceModel.mP2PPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mCloudServerIP":
                                        deviceModel.mCloudServerIP = value.ToString();
                                        break;

                                    case "mCloudServerPort":
                                        deviceModel.mCloudServerPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceToken":
                                        deviceModel.mDeviceToken = value.ToString();
                                        break;

                                    case "mClientLocalIP":
                                        deviceModel.mClientLocalIP = value.ToString();
                                        break;

                                    case "mClientLocalPort":
                                        deviceModel.mClientLocalPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mClientPublicIP":
                                        deviceModel.mClientPublicIP = value.ToString();
                                        break;

                                    case "mClientPublicPort":
                                        deviceModel.mClientPublicPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mP2PDeviceStatus":
                                        deviceModel.mP2PDeviceStatus = (MxDeviceManager.DEVICE_STATUS)Convert.ToInt32(value);
                                        break;

                                    case "mLastUpdatedTime":
                                        deviceModel.mLastUpdatedTime = DateTime.MinValue;
                                        break;

                                    case "mP2PConnectionMode":
                                        deviceModel.mP2PConnectionMode = (MxP2PConnectionMode)Convert.ToByte(value);
                                        break;

                                    case "mPreferredNetworkMode":
                                        deviceModel.mPreferredNetworkMode = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceHasAutoSwitchNetworkDetails":
                                        deviceModel.mDeviceHasAutoSwitchNetworkDetails = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mLastConnectedNetwork":
                                        deviceModel.mLastConnectedNetwork = (MxPreferredNetworkMode)Convert.ToInt32(value.ToString());
                                        break;

                                    case "mDeviceMAC":
                                        deviceModel.mDeviceMAC = value.ToString();
                                        break;

                                    case "mIsPushNotificationEnable":
                                        deviceModel.mIsPushNotificationEnable = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mDeviceType":
                                        deviceModel.mDeviceType = value.ToString();
                                        break;

                                    // Read from the file, but the assignment after the switch sets
                                    // it again on every pass.
                                    case "mIsFallbackToRelayEnable":
                                        deviceModel.mIsFallbackToRelayEnable = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mDeviceFallbackEnable":
                                        deviceModel.mDeviceFallbackEnable = Convert.ToBoolean(value.ToString());
                                        break;

                                    case "mRelayServerIp":
                                        deviceModel.mRelayServerIp = value.ToString();
                                        break;

                                    case "mRelayServerPort":
                                        deviceModel.mRelayServerPort = Convert.ToInt32(value.ToString());
                                        break;

                                    case "mClientModel":
                                        deviceModel.mClientModel = value.ToString();
                                        break;

                                    case "mClientConnMode":
                                        deviceModel.mClientConnMode = value.ToString();
                                        break;

                                    case "mCurrentModeRelay":
                                        deviceModel.mCurrentModeRelay = Convert.ToBoolean(value.ToString());
                                        break;
                                }

                                // Set after every property, so the stored mIsFallbackToRelayEnable
                                // is overwritten and every migrated device ends with fallback to
                                // relay enabled.
                                deviceModel.mIsFallbackToRelayEnable = true;
                            }

                            // Added once per line, after all its properties are applied.
                            list.Add(deviceModel);
                        }
                    }

                    // Deleted after the reader is closed. A failed insert below is logged inside
                    // insertListData and leaves the store without these records.
                    File.Delete(deviceDBPath);
                    // Final write of the chain; each device gets a fresh key from insertListData.
                    this.insertListData(list);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
