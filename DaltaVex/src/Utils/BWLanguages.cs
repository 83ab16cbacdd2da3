/*
 * The languages a localized string can be written in, by the id the files store.
 */
namespace DaltaVex.Utils
{
	public class BWLanguages
	{
		public enum BWLanguage
		{
			English = 0,
			French = 1,
			German = 2,
			Italian = 3,
			Spanish = 4,
			Polish = 5,
			Korean = 128,
			ChineseTraditional = 129,
			ChineseSimplified = 130,
			Japanese = 131
		}
	}
}
