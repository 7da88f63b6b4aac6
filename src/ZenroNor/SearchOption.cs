/*
 * Base search option whose only setting is Weight, defaulting to 0.
 */
namespace ZenroNor
{
public abstract class SearchOption : DBObjectRuntime , IxneNo.Core.ISearchOption
{
	public float Weight {get;private set;}
	protected override void SuperCreate() {
		base.SuperCreate();
		//
		Weight = GetVariable<float>("Weight",0);
	}
}
}
