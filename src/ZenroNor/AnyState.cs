/*
 * Plain StateMachineState subtype that adds no data or logic.
 */
namespace ZenroNor
{
public class AnyState : StateMachineState {
	public AnyState(){
	}
}
}
