/*
 * Picks one item from a candidate list. Each non-null item must pass the searcher's validity check
 * and the configured conditions, which query the candidate through GetParameter while it is
 * mCurrent. Without search options the first passing item wins. With options, each passing item is
 * scored and the highest score is kept in Result and Value.
 */
namespace ZenroNor
{
public abstract class SearchAgent<T> : DBObjectRuntime,IxneNo.Core.IAgent where T : class
{
	protected IxneNo.Core.FastArray<SearchOption >         mOptions        = new IxneNo.Core.FastArray<SearchOption >(1);
	protected IxneNo.Core.FastArray<Condition >         mConditions        = new IxneNo.Core.FastArray<Condition >(1);
	public    T                         Result;
	public    IxneNo.Core.ISearcher<T>              Searcher;
	//
	public    float                        Value {get;private set;}
	protected T                        mCurrent;
	protected override void SuperCreate() 
	{
		base.SuperCreate();
		//
		FillFastDBArray<SearchOption >("Options",mOptions);
		IxneNo.Core.Singleton<DBManager>.Instance.GetConditions(GetVariable<IxneNo.Core.FastArray<DBObject >>("Conditions",null),mConditions);
	}
	//
	public ConditionParameter GetParameter(int id) { return Searcher != null ?Searcher.GetSearchParameter(id , mCurrent) :null; }
    /// <summary>
    /// The score is the plain sum of each option's result from the searcher.
    /// </summary>
    protected float GetValue(T item )
	{
		float result = 0;
		var options         = mOptions;
		var count           = options.Count; 
		for(var i = 0;i < count;i ++)
		{
			var option        = options[i];
			// 根据子方法计算出分数总和
			result += Searcher.GetSearchOption(option,item);
		}
		//
		return result;
	}
	/// <summary>
	/// A null Result means no candidate yet, so the first one is always taken. After that only a
	/// strictly higher score replaces it; for example, scores 3, 5, 5 keep the second item.
	/// </summary>
	public void Compare(T target)
	{
        // 根据搜索算法获取目标的Value。
		var targetValue = GetValue(target);
		//
        if (Result == null || targetValue > Value)
		{
			Value            = targetValue;
			Result           = target;		
		}
	}
	public T Search(IxneNo.Core.FastArray<T> items)
	{
		// Reset on each call; Value is not reset and keeps the score of the last accepted item.
		Result              = null;
		if (mOptions == null || mOptions.Count == 0)
		{
			var count           = items.Count;
			for (var i          = 0; i < count; ++i)
			{
				var unit        = items[i];
				if (unit == null)continue;
				//
				if (Searcher.CheckValid(unit)== true)
				{
					mCurrent            = unit;
					//
					if(Condition.CheckConditions(mConditions , this ))
					{
						Result              = unit;

						break;
					}
				}
			}
		}
		else if (items != null)
		{
			var count           = items.Count;
			for (var i          = 0; i < count; ++i)
			{
				var unit        = items[i];
				if (unit == null)continue;
				//
				if (Searcher.CheckValid(unit))
				{
					mCurrent           = unit;
					//
					if(Condition.CheckConditions(  mConditions , this ))
					{
						Compare( unit );
					}
				}
			}
		}
		return Result;
	}
}
}
