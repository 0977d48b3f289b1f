/*
 * Keyed store of settings objects of any reference type. TryGet returns a bool and hands the
 * settings back through an out parameter.
 */
namespace FenriNo.Settings.Store
{
	public interface ZISettingsRepository
	{
		TSettings Get<TSettings>(string key) 
			where TSettings : class;
		
		bool TryGet<TSettings>(string key, out TSettings settings)
			where TSettings : class;

		void Create<TSettings>(string key, TSettings settings)
			where TSettings : class;
		
		void Delete(string key);

		bool IsExist(string key);
	}
}
