/*
 * Stores records as lines of JSON, one object per line, in named files inside a folder per
 * database version under a base path. MxDatabaseFiles hands every call to MxDatabaseUnix.
 * Constructing MxDatabaseUnix creates the folders and records the version in a journal shared by
 * all versions. Each data call resolves the file name against the current version folder under a
 * per-instance lock. Writes append lines, while updates and deletes rewrite the whole file through
 * a temporary file. checkForUpgrade uses the journal to decide which other version folders to
 * remove.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using MatrixExtensions_New;

namespace MeldaLor
{
	public class MxDatabaseFiles
	{

		MxDatabaseUnix mDiskUnix = null;
		public MxDatabaseFiles(string basePath, string version, IMxDatabaseProtocol protocol = null)
		{
			// The folders and journal entry are created here, so they exist before checkForUpgrade
			// or any read or write.
			mDiskUnix = new MxDatabaseUnix(basePath, version, protocol);
		}

		/// <summary>
		/// mVersion and, when the version folder is new, every sibling folder name must parse as
		/// integers, since Convert.ToInt32 throws otherwise.
		/// </summary>
		public void checkForUpgrade()
		{
			mDiskUnix.checkForUpgrade();
		}

		/*
			method to write object in a file
		 */
		public int writeDataWithFileName(string fileName, object obj)
		{
			
			return mDiskUnix.writeDataWithFileName(fileName, obj);
		}

		/*
			method to write object list in a file
		 */
		public int writeListDataWithFileName(string fileName, List<object> objList)
		{
			return mDiskUnix.writeListDataWithFileName(fileName, objList);
		}

		/*
			method to update the object in a file
		 */
		public int updateDataForKey(string key,string fileName, object objToUpdate)
		{
			return mDiskUnix.updateDataForKey(key, fileName, objToUpdate);
		}
	

		/*
			used to seach objects in a file on the basis of
			the searchDic which consist key/value pair for the parameter on the basis of which
			we need to search the objects 

			keys should be equal to the property name in the object model
			value should be of the property type 

			for multiple searches, all the dictionary key/value needs to match
			in order to get the specified result

			Method returns the list of type T object, type T is object that
			need to finally return as objects
		 */
		public List<T> searchDataInFile<T>(Dictionary<string, object> searchDic, string fileName)
		{
			return mDiskUnix.searchDataInFile<T>(searchDic, fileName);
		}

		/// <summary>
		/// Same filter as searchDataInFile, but only the number of matches is returned.
		/// </summary>
		public int countDataInFile<T>(Dictionary<string, object> searchDic, string fileName)
		{
			return mDiskUnix.countDataInFile<T>(searchDic, fileName);
		}

		/*
			method to delete the object from the file
		 */
		public int deleteDataFromFile(string fileName, object objToDelete)
		{
			return mDiskUnix.deleteDataFromFile(fileName, objToDelete);
		}

		/// <summary>
		/// Returns 0 whether or not the file existed.
		/// </summary>
		public int deleteFile(string fileName)
		{
			return mDiskUnix.deleteFile(fileName);
		}
		/*
			method to delete all the data
		 */
		public void deleteAllData()
		{
			// Only files in the current version folder go; the folder, the journal and other
			// versions remain.
			mDiskUnix.deleteAllData();
		}
	}


	internal class MxDatabaseUnix
	{
		string mBasePath = null;
		string mDirPath = null;
		string mVersion = null;
		/// <summary>
		/// True only if the version folder existed before construction; checkForUpgrade then cleans
		/// up without notifying.
		/// </summary>
		Boolean isCurrentVersionExist = false;
		IMxDatabaseProtocol mProtocol = null;
		/// <summary>
		/// Kept in the base path, so one journal serves every version and every APP_NAME writing
		/// there.
		/// </summary>
		const string JournalFileName = ".journal";
		string mJournalPath = null;
		Object mLock = new object();
		const string APP_NAME = "SatatyaSight";

		/*
			class to handle databse read/write operations
		 */
		public MxDatabaseUnix(string basePath, string version, IMxDatabaseProtocol protocol = null)
		{
			mBasePath = basePath;
			mDirPath = Path.Combine(basePath, version); // system specific path
			mJournalPath = Path.Combine(basePath,JournalFileName);
			mVersion = version;
			mProtocol = protocol;
			performStartUpTask();

		}

		/*
			Methos to perform startup tasks
			This method creates the required diectories and routes
			the database version path

			It also loads the journal file ( .journal)
		 */
		void performStartUpTask()
		{
			// A missing base path means no version existed, so isCurrentVersionExist stays false.
			if (Directory.Exists(mBasePath))
			{
				if (!Directory.Exists(mDirPath))
				{
					Directory.CreateDirectory(mDirPath);
				}
				else
					isCurrentVersionExist = true;
			}
			else
			{
				Directory.CreateDirectory(mBasePath);
				Directory.CreateDirectory(mDirPath);
			}

			initiliseJournal();
		}

		/// <summary>
		/// A new journal gets this version's line; an existing one gets it appended only if no line
		/// already equals it.
		/// </summary>
		void initiliseJournal()
		{
			if (!File.Exists(mJournalPath))
			{
				using (var fs = File.Open(mJournalPath, FileMode.CreateNew))
				{
					using (StreamWriter sw = new StreamWriter(fs))
					{
						sw.WriteLine(prepareJournalString(mVersion));
					}
				}
			}
			else
			{
				Boolean isFound = false;
				using( StreamReader reader = new StreamReader(mJournalPath))
				{
					String line = null;
					while( (line = reader.ReadLine())!= null)
					{
						if(line == prepareJournalString(mVersion))
                        {
							isFound = true;
                        }
					}
				}

				if( !isFound)
                {
					using (StreamWriter sw = new StreamWriter(mJournalPath,true))
					{
						sw.WriteLine(prepareJournalString(mVersion));
					}
				}
			}
		}

		/// <summary>
		/// The previous version is the nearest lower folder found counting down: at version 5 with
		/// folders 2 and 4, folder 4 is reported.
		/// </summary>
		void performUpgradeProcess(Boolean shouldNotify)
		{
			string prevVersionPath = "";

			int versionNo = Convert.ToInt32(mVersion);
			string[] allDbPath = Directory.GetDirectories(mBasePath);

			for (int i = versionNo - 1; i > 0; i--)
			{
				string fullPath = Path.Combine(mBasePath, i.ToString());
				if (Directory.Exists(fullPath))
				{
					prevVersionPath = fullPath;
					break;
				}
			}

			if (shouldNotify)
			{
				string prevVersion = Path.GetFileName(prevVersionPath);
				if (mProtocol != null)
				{
					mProtocol.onDatabaseUpgrade(prevVersion, mVersion);
				}
			}

			// Each other folder loses its journal line for APP_NAME, and is deleted only if no
			// remaining line still names that version. At version 2 with lines for version 1 of
			// this app and of another app, the other app's line remains, so folder 1 is kept.
			foreach (String dbPath in allDbPath)
			{
				if (!dbPath.Equals(mDirPath))
				{
					String versionTemp = Path.GetFileName(dbPath);
					deleteJournalLine(prepareJournalString(versionTemp));

					if (!File.ReadAllLines(mJournalPath).Any(str => str.Contains( versionTemp+" "))){
						var files = Directory.GetFiles(dbPath);
						foreach( var file in files)
                        {
							File.Delete(file);
                        }
						Directory.Delete(dbPath);
					}
				}

			}
		}

		public void checkForUpgrade()
		{
			// No notification is due, but outdated folders are still removed.
			if (isCurrentVersionExist)
			{
				performUpgradeProcess(false);	
			}
			else
			{
				bool lowerVersionExists = false;
				int versionNumber = Convert.ToInt32(mVersion);
				
				String[] allDirs = Directory.GetDirectories(mBasePath);

				foreach (String dir in allDirs)
				{
					// Only a folder with a smaller number counts; higher-numbered folders alone
					// trigger nothing.
					if (!dir.Equals(mDirPath) && Convert.ToInt32(Path.GetFileName(dir)) < versionNumber)
					{
						lowerVersionExists = true;
					}
				}

				if( lowerVersionExists)
                {
					performUpgradeProcess(true);
                }
			}
		}

		/// <summary>
		/// Appends one JSON line, creating the file on first write; returns 0 once written.
		/// </summary>
		public int writeDataWithFileName(string fileName, object obj)
		{
			lock (mLock)
			{
				int retVal = -1;

				String fullPath = Path.Combine(mDirPath, fileName);

				Boolean isFileExist = File.Exists(fullPath);

				using (var fs = File.Open(fullPath, ( isFileExist? FileMode.Append : FileMode.CreateNew)))
				{
					using (StreamWriter sw = new StreamWriter(fs))
					{
						sw.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(obj));
						retVal = 0;
					}
				}

				return retVal;
			}

		}

		/// <summary>
		/// All items go out in one open of the file; an empty list still creates the file and
		/// returns 0.
		/// </summary>
		public int writeListDataWithFileName(string fileName, List<object> objList)
		{
			lock (mLock)
			{
				int res = -1;

				String fullPath = Path.Combine(mDirPath, fileName);

				Boolean isFileExist = File.Exists(fullPath);
				using (var fs = File.Open(fullPath, ( isFileExist? FileMode.Append : FileMode.CreateNew)))
				{
					using (StreamWriter sw = new StreamWriter(fs))
					{
						foreach (var item in objList)
						{
							sw.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(item));
						}

						res = 0;
					}
				}

				return res;
			}
		}

		/// <summary>
		/// Each line containing the key as its mStrKey value is replaced by the new object's JSON,
		/// other lines keep their order; returns 0 if any line matched, else -1. The file is
		/// rewritten even with no match.
		/// </summary>
		public int updateDataForKey(string key,string fileName, object objToUpdate)
		{
			lock (mLock)
			{

				int res = -1;

				string fullPath = Path.Combine(mDirPath, fileName);

				if (File.Exists(fullPath))
				{
					String tempPath = Path.GetTempFileName();

					using (StreamReader reader = new StreamReader(fullPath))
					{
						using (StreamWriter writer = new StreamWriter(tempPath))
						{
							string s = null;
							while ((s = reader.ReadLine()) != null)
							{

								// The match is textual: key a1 needs the exact text
								// "mStrKey":"a1", as the compact serialization used by the writers
								// produces.
								if (s.Contains("\"mStrKey\":\"" + key + "\""))
								{
									s = Newtonsoft.Json.JsonConvert.SerializeObject(objToUpdate);
									res = 0;
								}

								writer.WriteLine(s);

							}
						}
					}

					File.Delete(Path.Combine(fullPath));
					File.Move(tempPath, fullPath);
				}

				return res;
			}
		}

		/// <summary>
		/// With a null or empty searchDic every non-null record is returned; a missing file gives
		/// an empty list.
		/// </summary>
		public List<T> searchDataInFile<T>(Dictionary<String, Object> searchDic, String fileName)
		{
			lock (mLock)
			{
				List<T> result = new List<T>();

				string contentPath = Path.Combine(mDirPath, fileName); ;
				if (File.Exists(contentPath))
				{
					using (StreamReader reader = new StreamReader(contentPath))
					{
						string s = null;
						while ((s = reader.ReadLine()) != null)
						{
							var ci = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(s);
							if (ci != null)
							{
								bool shouldAdd = true;
								// A record is kept only if every key names a property found on it
								// whose value is non-null and for which compareObject with the
								// dictionary value returns true; a missing or null property drops
								// it.
								if (searchDic != null)
								{

									foreach (string itKey in searchDic.Keys)
									{
										Object keyValue = null;
										searchDic.TryGetValue(itKey, out keyValue);

										Object propertyValue = getValueForPropetyInObj(itKey, ci);
										if (propertyValue != null)
										{
											
											if (!propertyValue.compareObject(keyValue))
											{
												shouldAdd = false;
											}	
										}
										else
										{
											shouldAdd = false;
										}

										
									}
								}


								if (shouldAdd)
								{
									result.Add(ci);
								}
							}
						}


					}
				}


				return result;
			}


		}

		public int countDataInFile<T>(Dictionary<String, Object> searchDic, String fileName)
		{
			lock (mLock)
			{
				int count = 0;

				string contentPath = Path.Combine(mDirPath, fileName); ;
				if (File.Exists(contentPath))
				{
					using (StreamReader reader = new StreamReader(contentPath))
					{
						string s = null;
						while ((s = reader.ReadLine()) != null)
						{
							var ci = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(s);
							if (ci != null)
							{
								bool shouldAdd = true;
								if (searchDic != null)
								{

									foreach (string itKey in searchDic.Keys)
									{
										Object keyValue = null;
										searchDic.TryGetValue(itKey, out keyValue);

										Object propertyValue = getValueForPropetyInObj(itKey, ci);
										if (propertyValue != null)
										{
											if (!propertyValue.compareObject(keyValue))
											{
												shouldAdd = false;
											}
										}
										else
										{
											shouldAdd = false;
										}


									}
								}


								if (shouldAdd)
								{
									count++;
								}
							}
						}


					}
				}


				return count;
			}


		}

		/// <summary>
		/// Removes every line exactly equal to the JSON of objToDelete, so the object must
		/// serialize with the same values and property order as stored; returns 0 if any line was
		/// removed, else -1.
		/// </summary>
		public int deleteDataFromFile(String fileName, object objToDelete)
		{
			lock (mLock)
			{

				int res = -1;

				string fullPath = Path.Combine(mDirPath, fileName);

				if (File.Exists(fullPath))
				{
					String tempPath = Path.GetTempFileName();
					var itemToDelete = Newtonsoft.Json.JsonConvert.SerializeObject(objToDelete);

					using (StreamReader reader = new StreamReader(fullPath))
					{
						using (StreamWriter writer = new StreamWriter(tempPath))
						{
							string s = null;
							while ((s = reader.ReadLine()) != null)
							{

								if (String.Compare(s, itemToDelete) == 0)
								{

									MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Deleted line from file : " + s);
									res = 0;
								}
								else
								{
									writer.WriteLine(s);
								}

							}
						}
					}

					File.Delete(Path.Combine(fullPath));
					File.Move(tempPath, fullPath);
				}

				return res;
			}
		}

		public int deleteFile(string fileName)
		{
			int res = -1;
			lock (mLock)
			{

				string fullPath = Path.Combine(mDirPath, fileName);

				if (File.Exists(fullPath))
				{
					File.Delete(fullPath);
				}
				res = 0;
			}


			return res;
		}

		public void deleteAllData()
		{
			lock (mLock)
			{
				var files = Directory.GetFiles(mDirPath);
				foreach(var file in files)
                {
					File.Delete(file);
                }
			}
		}


		/// <summary>
		/// Looks up the property on the runtime type with GetRuntimeProperty; returns null both
		/// when it is missing and when its value is null.
		/// </summary>
		Object getValueForPropetyInObj(string property, Object source)
		{
			var prop = source.GetType().GetRuntimeProperty(property);
			if (prop != null)
			{
				return prop.GetValue(source, null);
			}

			return null;
		}

		/// <summary>
		/// Version "3" yields "3 " followed by APP_NAME, the form stored in and matched against the
		/// journal.
		/// </summary>
		String prepareJournalString(String version)
		{
			return version + " " + APP_NAME;
		}

		/// <summary>
		/// Rewrites the journal through a temporary file, dropping only lines exactly equal to
		/// lineToDelete.
		/// </summary>
		void deleteJournalLine( String lineToDelete)
        {
			String tempPath = Path.GetTempFileName();

			using (StreamReader reader = new StreamReader(mJournalPath))
			{
				using (StreamWriter writer = new StreamWriter(tempPath))
				{
					string s = null;
					while ((s = reader.ReadLine()) != null)
					{

						if (String.Compare(s, lineToDelete) == 0)
						{

							MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Deleted line from journal : " + s );
						}
						else
						{
							writer.WriteLine(s);
						}

					}
				}
			}

			File.Delete(mJournalPath);
			File.Move(tempPath, mJournalPath);
		}

	}

}
