/*
 * Icon name constants held in static fields, which stay reassignable at runtime.
 */
namespace VELLAVO.Views
{
	public class TipsIconName
	{
		public static string Check = "CheckIcon";
		public static string Exclamation = "ExclamationIcon";
		public static string Question = "QuestionIcon";
		public static string Up = "UpIcon";

	}



}
