
/*
 * Carries the ID and message that ContainsError copies from a reply whose ErrorID is not 0.
 */
namespace GalriVo.Inverse
{
	public class ErrorReturn
	{
		public int ErrorID { get; set; }
		public string ErrorMessage { get; set; }
	}
}
