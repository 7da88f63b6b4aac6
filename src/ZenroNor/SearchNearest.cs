/*
 * Search option that also reads a LimitValue setting, default 0.
 */
namespace ZenroNor
{
public class SearchNearest : SearchOption {
	//
	public float LimitValue {get;private set;}
	protected override void OnCreate() {
		base.OnCreate();
		//
		LimitValue = GetVariable<float>("LimitValue",0);
	}
}
}
