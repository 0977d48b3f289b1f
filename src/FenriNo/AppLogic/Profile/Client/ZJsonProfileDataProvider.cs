/*
 * Stores profiles of type TProfileData as JSON files in a Profile folder under the data path, one
 * file per id named <id>.profile, and keeps the known ids as a JSON list in profiles.ids. With
 * encryption on, every file, the ids list included, is encrypted with one fixed key and
 * Base64-encoded on write, then decoded the same way on read. Files written with one setting
 * therefore can't be read with the other. Create only builds an object and registers its id; no
 * profile file is written until Save.
 */
using System.Collections.Generic;
using System.IO;

using FenriNo.Menu.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Common.Utils;
using FenriNo.Menu.Common;

using JalriNor;
using JalriNor.Skeleton;
using JalriNor.Security;
using JalriNor.Network.Service.Profile.Common;

using Newtonsoft.Json;

namespace FenriNo.AppLogic.Profile.Client
{
	public class ZJsonProfileDataProvider<TProfileData> where TProfileData : ZProfile, new ()
	{
		const string _password = "PROFILE_PASSWORD_PLACEHOLDER";
		
		bool _encryptProfile;

		public ZJsonProfileDataProvider(bool encryptProfile = false) {
			_encryptProfile = encryptProfile;
		}

		/// <summary>
		/// For example, id "abc" maps to &lt;dataPath&gt;/Profile/abc.profile.
		/// </summary>
		public static string GetProfilePath(string id) {
			return Path.Combine(Path.Combine(ZDataPathUtil.dataPath, "Profile"), string.Format("{0}.profile", id));
		}

		public TProfileData Create(string id) {
			TProfileData profileData = DoCreate();
			profileData.id = id;
			// The check keeps each id in the list only once. HasId and AddId each read and parse
			// the ids file again.
			if (!HasId(id)) {
				AddId(id);
			}

			return profileData;
		}

		public TProfileData Load(string id) {
			TProfileData profileData = null;
			string fileName = GetProfilePath(id);
			// A missing file gives null rather than a new profile, so the caller decides whether
			// to call Create.
			if (!ZFileApi.instance.FileExists(fileName)) {
				profileData = null;
			} else {
				string jsonString = ZFileApi.instance.ReadFile(fileName);
				if (_encryptProfile) {
					jsonString = ZCryptUtility.DecryptStrBase64(jsonString, _password);
				}

				profileData = JsonConvert.DeserializeObject<TProfileData>(jsonString);
			}

			return profileData;
		}

		public void Save(TProfileData profileData) {
			string fileName = GetProfilePath(profileData.id);
			string dataStr = JsonConvert.SerializeObject(profileData);
			if (_encryptProfile) {
				dataStr = ZCryptUtility.EncryptStrBase64(dataStr, _password);
			}
			
			ZFileApi.instance.WriteToFile(fileName, dataStr);
		}
		
		/// <summary>
		/// Subclasses can override this to supply a TProfileData with other starting values. Create
		/// sets the id after this returns.
		/// </summary>
		protected virtual TProfileData DoCreate() {
			return new TProfileData();
		}
		
		List<string> GetIds() {
			List<string> ids = new List<string>();
			string fileName = Path.Combine(ZDataPathUtil.dataPath, "Profile/profiles.ids");
			if (ZFileApi.instance.FileExists(fileName)) {
				string jsonString = ZFileApi.instance.ReadFile(fileName);
				if (_encryptProfile) {
					jsonString = ZCryptUtility.DecryptStrBase64(jsonString, _password);
				}
				ids = JsonConvert.DeserializeObject<List<string>>(jsonString);
			}

			return ids;
		}

		void SaveIds(List<string> ids) {
			string fileName = Path.Combine(ZDataPathUtil.dataPath, "Profile/profiles.ids");
			string dataStr = JsonConvert.SerializeObject(ids);
			if (_encryptProfile) {
				dataStr = ZCryptUtility.EncryptStrBase64(dataStr, _password);
			}
			
			ZFileApi.instance.WriteToFile(fileName, dataStr);
		}

		void AddId(string id) {
			List<string> ids = GetIds();
			ids.Add(id);
			SaveIds(ids);
		}

		bool HasId(string id) {
			List<string> ids = GetIds();
			return ids.Contains(id);
		}
	}
}
