/*
 * Reward settings are converted to and from dash-separated strings whose first token names the
 * reward kind. On first use, the factory scans loaded assemblies plus any not-yet-loaded DLLs in
 * the application base directory. It keeps only assemblies marked with the reward-assembly
 * attribute and pairs each named reward class with the converter subclass whose generic argument
 * is that class. It then stores create delegates keyed by name and to-string delegates keyed by
 * type, and every public factory method calls TryInit before using those tables. The profile
 * namespace adds an enroll command carrying rewards, a source and a context map, plus success and
 * failure events, and their clone hooks copy each member into the target object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;

using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Profile.Common;

using JalriNor.Collections;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Reward.Common.Settings
{
    /// <summary>
    /// Marks a reward settings class and supplies the name token that leads its string form; Init
    /// throws if a marked class in a scanned assembly has no matching converter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ZAttRewardName : Attribute
    {
        public string                   value
        {
            get;
            private set;
        }

        public ZAttRewardName( string value )
        {
            this.value  = value;
        }
    }

    /// <summary>
    /// Init looks for reward and converter classes only inside assemblies carrying this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ZAttRewardAssembly : Attribute
    {
        public ZAttRewardAssembly()
        {
        }
    }

    public static class ZRewardName
    {
        public const string             gold                = "gold";
        public const string             gem                 = "gem";

        public const string             key                 = "key";
        public const string             chip                = "chip";
        public const string             defenceMap          = "defence_map";

        public const string             powerUp             = "powerup";
        public const string             chest               = "chest";

        public const string             shield              = "shield";
        public const string             xp                  = "xp";
        public const string             orb                 = "orb";

        public const string             star                = "star";
    }

    public static class ZRewardSource
    {
        public const string             dhud                = "dhud";
        public const string             levelUp             = "level_up";
        public const string             league              = "league";
        public const string             chest               = "chest";
        public const string             offer               = "offer";
        public const string             mission             = "mission";
        public const string             shop                = "shop";
        public const string             pvp                 = "pvp";
        public const string             pve                 = "pve";
        public const string             defenceMapBucket          = "defence_map_bucket";
    }

    public class ZRewardConst
    {
        /// <summary>
        /// Splits a reward string into fields, so "gold-100" becomes ["gold","100"]; converters
        /// receive the whole array, with the name still at index 0.
        /// </summary>
        public const char               rewardDelimiter     = '-';

        /// <summary>
        /// Separates the lower and upper bound inside a single range field, as in "5:10".
        /// </summary>
        public const char               rangeDelimiter      = ':';
    }

    /// <summary>
    /// Init finds converters only when this generic type is their direct base class, then calls
    /// CreateFromString and GetString on them through reflection.
    /// </summary>
    public abstract class ZRewardConvertorT<TReward> where TReward : ZRewardBaseSettings
    {
        /// <summary>
        /// The array still holds the reward name at index 0, so field parsing starts at index 1.
        /// </summary>
        public abstract TReward         CreateFromString( string[] strs );

        public abstract string          GetString( TReward reward );

        /// <summary>
        /// Accepts "min" or "min:max", ignores any further parts, and throws FormatException from
        /// int.Parse on non-numeric text.
        /// </summary>
        protected ZRange<int>           ParseRange( string rangeStr )
        {
            string[]    parts = rangeStr.Split(ZRewardConst.rangeDelimiter);

            int min = int.Parse(parts[0]);

            int max = min;
            if ( parts.Length > 1 )
            {
                 max = int.Parse(parts[1]);
            }

            // Keeps max above min: "5:10" stays 5..10, "5" becomes 5..6, and "7:3" becomes 7..8.
            if ( max <= min )
            {
                max = min+1;
            }

            return ZRange<int>.Create(min,max);
        }
    }

    /// <summary>
    /// Clone is what the enroll command uses to copy each reward when it is cloned.
    /// </summary>
    [Serializable]
    public abstract class ZRewardBaseSettings : ICloneable
    {
        public abstract object          Clone();
    }
}

namespace FenriNo.AppLogic.Reward.Common.Settings.Ext
{
    public static class ZRewardSettingsFactory
    {
        /// <summary>
        /// Set only after Init returns normally, so an exception thrown from Init leaves it false
        /// and the next call runs Init again.
        /// </summary>
        private static bool                                                         _isInited           = false;

        /// <summary>
        /// Keyed by the name attribute value; Create picks the entry using the first token of the
        /// string.
        /// </summary>
        private static Dictionary<string, Func<string[],ZRewardBaseSettings>>       _createMethods      = new Dictionary<string, Func<string[], ZRewardBaseSettings>>();

        /// <summary>
        /// Keyed by the exact runtime type, so GetString finds nothing for a subclass of a
        /// registered settings class.
        /// </summary>
        private static Dictionary<Type, Func<ZRewardBaseSettings, string>>          _toStringMethods    = new Dictionary<Type, Func<ZRewardBaseSettings, string>>();

        /// <summary>
        /// Records each reward name against the full name of its settings class as Init registers
        /// it.
        /// </summary>
        private static ZBiDictionary<string, string>                                _nameToTypeAccordance = new ZBiDictionary<string, string>();

        public static void                                                          TryInit()
        {
            if(!_isInited)
            {
                Init();

                _isInited           = true;
            }
        }

        /// <summary>
        /// Returns the registered settings classes, read from the keys of the to-string table.
        /// </summary>
        public static Type[]                                                        GetTypes()
        {
            TryInit();

            return _toStringMethods.Keys.ToArray();
        }

        /// <summary>
        /// Returns null for a null or empty string or an unknown name; for "gold-100" it calls the
        /// "gold" creator with ["gold","100"]. Converter exceptions arrive wrapped in
        /// TargetInvocationException because the call goes through MethodInfo.Invoke.
        /// </summary>
        public static ZRewardBaseSettings                                           Create(
            string                                                                                  rewardStr
            )
        {
            TryInit();

            ZRewardBaseSettings                                                     res     = null;

            if(!string.IsNullOrEmpty(rewardStr))
            {
                string[]                                                            strs    = rewardStr.Split(ZRewardConst.rewardDelimiter);

                if(0 < strs.Length)
                {
                    string                                                          name    = strs[0];

                    if(_createMethods.ContainsKey(name))
                    {
                        res                                                                 = _createMethods[name]( strs );
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns an empty string for null or for a type with no registered converter.
        /// </summary>
        public static string                                                        GetString(
            ZRewardBaseSettings                                                                     reward
            )
        {
            TryInit();

            string                                                                  res     = string.Empty;

            if(null != reward && _toStringMethods.ContainsKey(reward.GetType()))
            {
                res                                                                         = _toStringMethods[reward.GetType()]( reward );
            }

            return res;
        }


        /// <summary>
        /// The name is taken from the converter's string output rather than the attribute, so
        /// "gem-5" yields "gem"; the result is empty whenever GetString returns empty.
        /// </summary>
        public static string                                                        GetName(
            ZRewardBaseSettings                                                                     reward
            )
        {
            TryInit();
            string                                                                  res     = string.Empty;

            var                                                                     str     = GetString(reward);
            if(!string.IsNullOrEmpty(str))
            {
                string[]                                                            strs    = str.Split(ZRewardConst.rewardDelimiter);
                res                                                                         = strs[0];
            }

            return res;
        }

        private static void                                                         Init()
        {
            List<Assembly>                                                          assemblies      = AppDomain.CurrentDomain.GetAssemblies().ToList();

            List<string>                                                            loadedPaths     = new List<string>();

            // Location throws NotSupportedException for dynamic assemblies, which are then left
            // out of the loaded-path check.
            foreach(Assembly a in assemblies)
            {
                try
                {
                    loadedPaths.Add(a.Location);
                }
                catch( NotSupportedException )
                {
                }
            }


            string                                                                  baseDir         = GetBaseDirectory();

            string[]                                                                dllPaths        = !string.IsNullOrEmpty(baseDir) ? Directory.GetFiles(baseDir, "*.dll") : new string[]{};

            // The path comparison ignores case, so a DLL already loaded under a differently cased
            // path is not loaded again. Files that fail to load, such as non-.NET DLLs, are
            // silently skipped.
            foreach(string dllPath in dllPaths.Where(r=> !loadedPaths.Contains(r, StringComparer.InvariantCultureIgnoreCase)).ToList())
            {
                try
                {
                    // LoadFile is used only to read the marker attribute; a marked assembly is
                    // then loaded by name through the AppDomain, and that copy is the one scanned.
                    Assembly                                                        a               = Assembly.LoadFile(dllPath);

                    if(0 < a.GetCustomAttributes(typeof(ZAttRewardAssembly), false).Length)
                    {
                        Assembly                                                    loadedAssembly  = AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(dllPath));

                        assemblies.Add(loadedAssembly);
                    }
                }
                catch(System.Exception)
                {
                }
            }

            // Both queries are lazy, so convertorTypes re-runs GetTypes on every target assembly
            // for each reward type in the loop below. A ReflectionTypeLoadException from GetTypes
            // propagates out of Init.
            IEnumerable<Assembly>                                                   targetAssemblies    = assemblies.Where(it=> 0 < it.GetCustomAttributes(typeof(ZAttRewardAssembly), false).Length);
            IEnumerable<Type>                                                       rewardTypes         = targetAssemblies.SelectMany(it=>it.GetTypes()).Where(t=>0 < t.GetCustomAttributes(typeof(ZAttRewardName), false).Length);

            Type                                                                    genericType         = typeof(ZRewardConvertorT<>);
            IEnumerable<Type>                                                       convertorTypes      = targetAssemblies.SelectMany(it=>it.GetTypes()).Where(t=>null != t.BaseType && t.BaseType.IsGenericType && genericType.IsAssignableFrom(t.BaseType.GetGenericTypeDefinition()));
            
            foreach(Type type in rewardTypes)
            {
                ZAttRewardName                                                              att         = type.GetCustomAttributes(typeof(ZAttRewardName),false)[0] as ZAttRewardName;
                if(null != att)
                {
                    // Matches by comparing full type names with the converter base's generic
                    // arguments and takes the first converter found.
                    var guModel = convertorTypes.FirstOrDefault(x=> null != x.BaseType && x.BaseType.GetGenericArguments().Any(arg => arg.FullName == type.FullName));
                    if(guModel != null)
                    {
                        Type                                                                rewardConvertorTypes    = guModel;
                            
                        // Two classes with the same name attribute make a Dictionary.Add below
                        // throw, unless this map rejects the duplicate first.
                        _nameToTypeAccordance.Add(att.value, type.FullName);

                        // One converter instance per reward type, shared by both delegates; it
                        // needs a public parameterless constructor.
                        object                                                              convertorInstance       = Activator.CreateInstance(rewardConvertorTypes);

                        Func<ZRewardBaseSettings, string>                                   toStr                   = ( settings =>
                        {
                            // GetString is looked up by name on each call; an overload with the
                            // same name would make GetMethod throw AmbiguousMatchException.
                            MethodInfo                                                          tsMethodInfo            = rewardConvertorTypes.GetMethod("GetString");

                            string                                                              str                     = string.Empty;
                            if(null != tsMethodInfo)
                            {
                                str                                                                 = tsMethodInfo.Invoke( convertorInstance, new object[]{ settings } ) as string;
                            }
                            else
                            {
                                throw new ArgumentException( string.Format("Cannot find method ToString in reward convertor {0}", rewardConvertorTypes.FullName) );
                            }

                            return str;
                        });


                        Func<string[], ZRewardBaseSettings>                                 creator                   = ( strs =>
                        {
                            MethodInfo                                                          crMethodInfo            = rewardConvertorTypes.GetMethod("CreateFromString");

                            ZRewardBaseSettings                                                 res                     = null;
                            if(null != crMethodInfo)
                            {
                                res                                                                 =  crMethodInfo.Invoke( convertorInstance, new object[]{ strs } ) as ZRewardBaseSettings;
                            }
                            else
                            {
                                throw new ArgumentException( string.Format("Cannot find method CreateFromString in reward convertor {0}", rewardConvertorTypes.FullName) );
                            }

                            return res;
                        });

                        _toStringMethods.Add(type, toStr);
                        _createMethods.Add(att.value, creator);
                    }
                    else
                    {
                        // Aborts Init with the tables only partly filled.
                        throw new ArgumentException( string.Format("Cannot find convertor class for reward {0}", type.FullName) );
                    }
                }
            }
        }

        /// <summary>
        /// Any exception yields an empty string, and Init then skips the directory scan.
        /// </summary>
        private static string                                                       GetBaseDirectory()
        {
            string                                                                  res         = string.Empty;

            try
            {
                res                                                                             = AppDomain.CurrentDomain.BaseDirectory;
            }
            catch(Exception)
            {
            }

            return res;
        }
    }
}

namespace FenriNo.AppLogic.Reward.Common.Profile
{
    [Serializable]
    public class ZProfileCmdRewardEnroll : ZProfileCmd
    {
        public Settings.ZRewardBaseSettings[]           rewards;

        public string                                   source;
        
        /// <summary>
        /// Created in the constructor, so a new command starts with an empty map rather than null.
        /// </summary>
        public Dictionary<string,string>                context;

        public ZProfileCmdRewardEnroll()
        {
            context                                         = new Dictionary<string,string>();
        }

        /// <summary>
        /// Copies into the target only when it is an enroll command. Null rewards stay null, and
        /// each element is copied through its own Clone, keeping null slots. A null source becomes
        /// empty, context entries with empty keys are dropped, and null values become empty
        /// strings.
        /// </summary>
        protected override void                         DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdRewardEnroll                         typedToObject   = toObject as ZProfileCmdRewardEnroll;
            if(typedToObject != null)
            {
                typedToObject.rewards                           = ( null != rewards ) ? new Settings.ZRewardBaseSettings[rewards.Length] : null;

                // string.Copy gives the clone its own string instance instead of sharing the
                // original.
                typedToObject.source                            = string.IsNullOrEmpty(source) ? string.Empty : string.Copy(source);
                typedToObject.context                           = ( null != context ) ? new Dictionary<string, string>() : null;

                if(null != rewards)
                {
                    for(int i=0; i<rewards.Length; ++i)
                    {
                        Settings.ZRewardBaseSettings            r               = rewards[i];
                        typedToObject.rewards[i]                = ( null != r ) ? r.Clone() as Settings.ZRewardBaseSettings : null;
                    }
                }

                if(null != context)
                {
                    foreach(KeyValuePair<string, string> kv in context)
                    {
                        if(!string.IsNullOrEmpty(kv.Key))
                        {
                            typedToObject.context[string.Copy(kv.Key)]      = string.IsNullOrEmpty(kv.Value) ? string.Empty : string.Copy(kv.Value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Carries no data of its own; it only signals that enrollment succeeded.
    /// </summary>
    [Serializable]
    public class ZProfileEventRewardEnrolled : ZProfileEvent
    {
        public ZProfileEventRewardEnrolled()
        {
        }
    }

    [Serializable]
    public class ZProfileEventRewardEnrollFailed : ZProfileEvent
    {
        public string                                   reason;

        /// <summary>
        /// A null reason becomes an empty string in the copy; targets of another type are left
        /// unchanged.
        /// </summary>
        protected override void                         DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRewardEnrollFailed                             typedToObject   = toObject as ZProfileEventRewardEnrollFailed;
            if(null != typedToObject)
            {
                typedToObject.reason                                        = string.IsNullOrEmpty(reason) ? string.Empty : string.Copy(reason);
            }
        }
    }
}
