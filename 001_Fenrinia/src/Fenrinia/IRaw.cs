/*
 * Contract with one member, Cook, which takes no arguments and returns nothing.
 */
namespace Fenrinia {
	public interface IRaw {
		void Cook();
	}
}
