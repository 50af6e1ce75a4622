
namespace GalriVo.Inverse
{
	public class UIPageSystem
	{
	}
}
