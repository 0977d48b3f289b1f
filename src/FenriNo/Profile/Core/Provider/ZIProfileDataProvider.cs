/*
 * Storage contract for profile data by id. The new() constraint lets an implementation construct a
 * blank TProfileData in Create.
 */
namespace FenriNo.Profile.Core.Provider
{
	using Data;

	public interface ZIProfileDataProvider<TProfileData>
		where TProfileData : ZProfileDataBase, new()
	{
		bool HasData(string id);

		TProfileData Create(string id);

		string[] GetAllProfileIds();

		TProfileData Load(string id);

		void Save(TProfileData profileData);
	}
}
