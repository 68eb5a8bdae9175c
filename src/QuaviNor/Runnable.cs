/*
 * Declares a contract with one parameterless Run method, plus a matching no-argument void delegate
 * type.
 */
namespace QuaviNor
{
	public interface Runnable
	{
		/*
		 * Run
		 */
		 void Run();
	}

	/*
	 * デリゲート
	 */
	public delegate void ThreadDelegate();
}
