
namespace GalriVo.Inverse
{
	public class ErrorReturn
	{
		public int ErrorID { get; set; }
	}
}
