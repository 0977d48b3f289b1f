/*
 * Four directions listed counterclockwise from Up: Up, Left, Down, Right, valued 0 to 3.
 */
namespace FenriNo.Settings.Core
{
	using Newtonsoft.Json;
	using JalriNor.Serialization.Converters;
	
	public enum ZDirection
	{
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Up,
		
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Left,
		
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Down,
		
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Right
	}
}
