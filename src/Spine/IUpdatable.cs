/*
 * Single-method contract: implementers expose a parameterless Update that returns nothing.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
