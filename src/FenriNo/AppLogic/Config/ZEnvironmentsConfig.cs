using System.Collections.Generic;
using System.IO;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace FenriNo.AppLogic.Config
{
	[CreateAssetMenu(fileName = "EnvironmentSettings", menuName = "Config/Environments", order = 1)]
	public class ZEnvironmentsConfig : ScriptableObject
	{
		private static ZEnvironmentsConfig _instance;

		private static readonly string _configAssetName = "EnvironmentSettings";

		private static readonly string _configAssetExtension = ".asset";

		private static readonly string _configFolder = "~Model/Config/";

		[JalriNor.ZAttStringEnum(typeof(ZEnvironmentType))]
		[SerializeField]
		private string _currentEnvironment;

		[JalriNor.ZAttStringEnum(typeof(ZEnvironmentType))]
		[SerializeField]
		private List<string> _enabledEnvironments;

		[JalriNor.ZAttStringEnum(typeof(ZConfigName))]
		[SerializeField]
		private List<string> _configs;

		private static bool _isLoaded;

		private static bool _isLoading;

		public string currentEnvironment
		{
			get { return _currentEnvironment; }
			set
			{
				if (_enabledEnvironments.Contains(value))
				{
					_currentEnvironment = value;
					Save();
				}
			}
		}

		public List<string> configNames
		{
			get { return _configs; }
		}

		public List<string> environments
		{
			get { return _enabledEnvironments; }
		}

		public static ZEnvironmentsConfig instance
		{
			get
			{
				if (_instance == null && !_isLoaded && !_isLoading)
				{
					Load();
					_isLoaded = true;
				}

				return _instance;
			}
		}

		private static string assetPath
		{
			get { return Path.Combine(Path.Combine("Assets", _configFolder), string.Format("Resources/{0}", _configAssetName + _configAssetExtension)); }
		}

		public void Save()
		{
#if UNITY_EDITOR
            EditorUtility.SetDirty(this);
            AssetDatabase.SaveAssets();
#endif
        }

        private static void Load()
		{
			_isLoading = true;
			_instance = Resources.Load(_configAssetName) as ZEnvironmentsConfig;
			if (_instance == null)
			{
				_instance = CreateInstance<ZEnvironmentsConfig>();
            }

            _isLoading = false;
        }

        private static void DirtyEditor()
        {
#if UNITY_EDITOR
            EditorUtility.SetDirty(_instance);
            AssetDatabase.SaveAssets();
#endif
        }
    }
}
