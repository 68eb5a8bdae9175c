/*
 * Keeps named settings in an in-memory Hashtable and saves it to a per-name ".profile" file in a
 * QuaviNor folder under the Personal special folder, using BinaryFormatter. RestoreProfile or
 * DeleteProfile sets the file path, and StoreProfile later writes to that same path, so one of
 * them must run before StoreProfile. Typed getters return the stored value. When a key is missing,
 * or its value has another type, the one-argument getters return a zero value and the two-argument
 * ones store and return the given default. Most accessors lock profile.SyncRoot. The Send methods
 * raise four events for whoever subscribes.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace QuaviNor
{
	public class YProfileBasic
	{
		// events
		public event EventHandler Notify_MsgEvent;

		/// <summary>
		/// Raised by SendNotifyEvent and Send_DoneEvent with this profile as sender; the message
		/// and update events use the sender the caller passes.
		/// </summary>
		public event EventHandler Notify_Event;

		public event EventHandler Notify_UpdateEvent;

		public event EventHandler Notify_DoneEvent;

		// pipe
		public YQueue pipeInputQue;

		public YQueue pipeOutputQue;

		public object readPipe;

		public object writePipe;

		// database
		string profilename;

		/// <summary>
		/// Replaced as a whole when RestoreProfile deserializes a file successfully.
		/// </summary>
		public Hashtable profile;

		/// <summary>
		/// Folder passed to YAPI.YPathNotExitsThenCreateIt in the constructor; every profile file
		/// lives directly inside it.
		/// </summary>
		string MyAppDataPath;

		/// <summary>
		/// Last name given to DeleteProfile or RestoreProfile.
		/// </summary>
		string dbName;

		public YProfileBasic()
		{
			// With StringComparer as comparer, string keys match by current-culture comparison,
			// and keys of other types fall back to their own Equals and GetHashCode.
			profile = new Hashtable(StringComparer.CurrentCulture);

			// For a restore of "main", the path becomes <Personal>\QuaviNor\main.profile.
			MyAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			MyAppDataPath = Path.Combine(MyAppDataPath, "QuaviNor");
			YAPI.YPathNotExitsThenCreateIt(MyAppDataPath);
		}

		// events

		public void Send_MsgEvent(object oThis, object oThat, String msg)
		{
			// A null event has no subscribers, and invoking it would throw NullReferenceException.
			if (Notify_MsgEvent != null)
			{
				// The sender is oThis, not this profile; oThat goes into the args' o field and msg
				// into text.
				Notify_MsgEvent(oThis, new YEventTextArgs(oThat, msg));
			}
		}

		public void SendNotifyEvent()
		{
			if (Notify_Event != null)
			{
				Notify_Event(this, EventArgs.Empty);
			}
		}

		public void Send_UpdateEvent(object oThis, int percent)
		{
			if (Notify_UpdateEvent != null)
			{
				// percent goes into progress unchecked, and progressname stays empty.
				Notify_UpdateEvent(oThis, new YEventProgressArgs(percent));
			}
		}
		public void Send_DoneEvent()
		{
			if (Notify_DoneEvent != null)
			{
				Notify_DoneEvent(this, EventArgs.Empty);
			}
		}

		// database

		// DeleteProfile

		public void DeleteProfile(String s)
		{
			dbName = s;
			// The path also becomes the target of a later StoreProfile. Storing after a delete
			// therefore writes the file again from the table still in memory.
			profilename = Path.Combine(MyAppDataPath, dbName)+".profile";

			// A missing file is not an error; the new path has already been set.
			if (File.Exists(profilename) == false)
			   return;

			File.Delete(profilename);
		}


		// ReStore

		public void RestoreProfile(String s)
		{
			dbName = s;
			profilename = Path.Combine(MyAppDataPath, dbName) + ".profile";

			// With no file, the current table stays as it is.
			if (File.Exists(profilename) == false)
			   return;

			// Opening the file is outside any try, so errors such as access denied reach the
			// caller.
			FileStream fstream = new FileStream(profilename, FileMode.Open, FileAccess.Read, FileShare.Read);
			int fsize = (int)fstream.Length;
			byte[] buffer = new byte[fsize];

			// Read and Close errors are ignored, and the buffer is deserialized whatever it holds.
			try {
				fstream.Read(buffer, 0, buffer.Length);
				fstream.Close();
			} catch {
			}

			MemoryStream mFile = null;
			try {
				mFile = new MemoryStream(buffer);
				IFormatter formatter = new BinaryFormatter();
				// If reading the table or casting it to Hashtable fails, the exception is
				// swallowed and the earlier table stays.
				profile = (Hashtable)formatter.Deserialize(mFile);
			} catch {
			} finally {
				// Runs whether or not deserialization succeeded.
				if (mFile != null) { mFile.Close(); }
			}
		}

		///////////////////////////
		//                       //
		// StoreProfile          //
		//                       //
		///////////////////////////

		/// <summary>
		/// StoreProfile
		/// </summary>

		public void StoreProfile()
		{
			// Every value in the table must be serializable; otherwise Serialize throws to the
			// caller and no file is written.
			IFormatter formatter = new BinaryFormatter();
			MemoryStream mFile = new MemoryStream();
			formatter.Serialize(mFile, profile);

			// GetBuffer returns the stream's whole internal array, which can be longer than the
			// serialized data. The file may then end in unused bytes, and Deserialize stops at the
			// end of the serialized table.
			byte[] buffer = mFile.GetBuffer();
			mFile.Close();

			// FileMode.Create empties an existing file first.
			Stream writeFile = new FileStream(profilename, FileMode.Create, FileAccess.Write, FileShare.None);
			writeFile.Write(buffer, 0, buffer.Length);
			writeFile.Close();
		}

		////////////////////////////////////
		//                                //
		// GetBool / WriteBool            //
		//                                //
		////////////////////////////////////

		/// <summary>
		/// GetBool
		/// </summary>
		/// <param name="key">key name</param>
		/// <returns>bool or false</returns>

		public bool GetBool(string key)
		{
			// Takes no lock, unlike most accessors. A missing key returns false without adding an
			// entry.
			bool b;

			if (profile.ContainsKey(key))
			{
				try
				{
					// Unboxing needs an exact bool. A stored int 1 fails the cast, so the entry is
					// removed and false is returned.
					b = (bool)profile[key];
				}
				catch
				{
					profile.Remove(key);
					b = false;
				}
			} else {
				return false;
			}
			return b;
		}

		/// <summary>
		/// GetBool
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>
		/// <returns>value</returns>

		public bool GetBool(string key, bool value)
		{
			// A missing key stores value and returns it, so the next plain GetBool sees that
			// default.
			bool b;
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						b = (bool)profile[key];
					}
					catch
					{
						// A value of another type, such as a stored "yes", is replaced by value.
						profile.Remove(key);
						profile.Add(key, value);
						b = value;
					}
				}
				else
				{
					profile.Add(key, value);
					b = value;
				}
			}
			return b;
		}

		/// <summary>
		/// WriteBool
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>

		public void WriteBool(string key, bool value)
		{
			// Removing and then adding has the same effect as assigning profile[key]; the stored
			// type decides which getter can read the value back.
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					profile.Remove(key);
					profile.Add(key, value);
				} else {
					profile.Add(key, value);
				}
			}
		}

		////////////////////////////////////
		//                                //
		// GetInt / WriteInt              //
		//                                //
		////////////////////////////////////

		/// <summary>
		/// GetInt
		/// </summary>
		/// <param name="key">key name</param>
		/// <returns>value</returns>

		public int GetInt(string key)
		{
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						// Unboxing needs an exact int. A stored 5L or 5.0 throws, so the entry is
						// removed and 0 is returned.
						return (int)profile[key];
					}
					catch
					{
						profile.Remove(key);
						return 0;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// GetInt
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>
		/// <returns>value</returns>

		public int GetInt(string key, int value)
		{
			int i;
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						i = (int)profile[key];
					}
					catch
					{
						// A value of another type is replaced by the default, which is then
						// returned.
						profile.Remove(key);
						profile.Add(key, value);
						i = value;
					}
				}
				else
				{
					profile.Add(key, value);
					i = value;
				}
			}
			return i;
		}

		/// <summary>
		/// WriteInt
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>

		public void WriteInt(string key, int value)
		{
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					profile.Remove(key);
					profile.Add(key, value);
				} else {
					profile.Add(key, value);
				}
			}
		}

		////////////////////////////////////
		//                                //
		// GetDouble / WriteDouble        //
		//                                //
		////////////////////////////////////

		/// <summary>
		/// GetDouble
		/// </summary>
		/// <param name="key">key name</param>
		/// <returns>value</returns>

		public double GetDouble(string key)
		{
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						// A stored int 3 cannot be unboxed as double, so the entry is dropped and
						// 0 is returned rather than 3.0.
						return (double)profile[key];
					}
					catch
					{
						profile.Remove(key);
						return 0;
					}
				}

				// A missing key returns 0.0 without adding an entry.
				return 0.0;
			}
		}

		/// <summary>
		/// GetDouble
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>
		/// <returns>value</returns>

		public double GetDouble(string key, double value)
		{
			double d;

			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						d = (double)profile[key];
					}
					catch
					{
						profile.Remove(key);
						profile.Add(key, value);
						d = value;
					}
				}
				else
				{
					profile.Add(key, value);
					d = value;
				}
			}
			return d;
		}

		/// <summary>
		/// WriteDouble
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>

		public void WriteDouble(string key, double value)
		{
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					profile.Remove(key);
					profile.Add(key, value);
				} else {
					profile.Add(key, value);
				}
			}
		}

		////////////////////////////////////
		//                                //
		// GetString / WriteString        //
		//                                //
		////////////////////////////////////

		/// <summary>
		/// GetString
		/// </summary>
		/// <param name="key">key name</param>
		/// <returns>value</returns>

		public string GetString(string key)
		{
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						// A stored null passes the cast and comes back as null; a value that is
						// not a string is removed and "" is returned.
						return (string)profile[key];
					}
					catch
					{
						profile.Remove(key);
						return "";
					}
				}

				return "";
			}
		}

		/// <summary>
		/// GetString
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>
		/// <returns>value</returns>

		public string GetString(string key, string value)
		{
			string s;

			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						s = (string)profile[key];
					}
					catch
					{
						profile.Remove(key);
						profile.Add(key, value);
						s = value;
					}
				}
				else
				{
					// value is stored even when it is null.
					profile.Add(key, value);
					s = value;
				}
			}
			return s;
		}

		/// <summary>
		/// WriteString
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>

		public void WriteString(string key, string value)
		{
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					profile.Remove(key);
					profile.Add(key, value);
				} else {
					profile.Add(key, value);
				}
			}
		}


		////////////////////////////////////
		//                                //
		// GetString2 / WriteString2      //
		//                                //
		////////////////////////////////////

		/// <summary>
		/// GetString2
		/// </summary>
		/// <param name="key">key name</param>
		/// <returns>value</returns>

		public string GetString2(string key)
		{
			// Behaves like GetString(key) but without locking.
			if (profile.ContainsKey(key))
			{
				try
				{
					return (string)profile[key];
				}
				catch
				{
					profile.Remove(key);
					return "";
				}
			}

			return "";
		}

		/// <summary>
		/// GetString2
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>
		/// <returns>value</returns>

		public string GetString2(string key, string value)
		{
			string s;

			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					try
					{
						s = (string)profile[key];
					}
					catch
					{
						profile.Remove(key);
						// Unlike GetString, a value of another type is removed and "" is returned,
						// and the fallback value is neither stored nor returned.
						s = "";
					}
				}
				else
				{
					profile.Add(key, value);
					s = value;
				}
			}
			return s;
		}

		/// <summary>
		/// WriteString2
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>

		public void WriteString2(string key, string value)
		{
			// Changes the table without locking, unlike WriteString.
			if (profile.ContainsKey(key))
			{
				profile.Remove(key);
				profile.Add(key, value);
			} else {
				profile.Add(key, value);
			}
		}

		////////////////////////////////////
		//                                //
		// GetObject / WriteObject        //
		//                                //
		////////////////////////////////////

		/// <summary>
		/// GetObject
		/// </summary>
		/// <param name="key">key name</param>
		/// <returns>value</returns>

		public object GetObject(object key)
		{
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					// Returns the stored value without any type check. A result of null can mean a
					// missing key or a stored null.
					return profile[key];
				}

				return null;
			}
		}

		/// <summary>
		/// GetObject
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>
		/// <returns>value</returns>

		public object GetObject(object key, object value)
		{
			object o;

			lock (profile.SyncRoot)
			{
				// Any existing value, null included, wins over the given default.
				if (profile.ContainsKey(key))
				{
					o = profile[key];
				}
				else
				{
					profile.Add(key, value);
					o = value;
				}
			}
			return o;
		}

		/// <summary>
		/// WriteObject
		/// </summary>
		/// <param name="key">key name</param>
		/// <param name="value">value</param>

		public void WriteObject(object key, object value)
		{
			// Keys may be of any type; string keys still use the culture-sensitive comparer.
			lock (profile.SyncRoot)
			{
				if (profile.ContainsKey(key))
				{
					profile.Remove(key);
					profile.Add(key, value);
				} else {
					profile.Add(key, value);
				}
			}
		}

	}
}
