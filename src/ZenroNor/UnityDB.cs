/*
 * Wraps a list of config objects with lookups by id or name and creates runtime instances from
 * them via PopRuntime.
 */
namespace ZenroNor
{
public class UnityDB {
	private IxneNo.Core.FastArray<DBObject> mItems;
	public  UnityDB(IxneNo.Core.FastArray<DBObject> items){
		mItems = items;
	}
	/// <summary>
	/// Appends to the list without clearing it, one runtime per non-null item in order; a null list
	/// does nothing.
	/// </summary>
	public void ToFastArray<T>(IxneNo.Core.FastArray<T>  list) where T : DBObjectRuntime
	{
		if(list != null)
		{
			var items   = mItems;
			var count   = items.Count;
			if(count > 0)
			{
				for(var i = 0;i < count;i ++)
				{
					var item = items[i];
					if(item != null)
					{
						list.Add( item.PopRuntime<T>() );
					}
				}
			}
		}
	}
	/// <summary>
	/// Linear scan that returns the first match, or null.
	/// </summary>
	public DBObject FindItem(int id)
	{
		var items   = mItems;
		var count   = items.Count;
		//
		if(count > 0)
		{
			for(var i = 0;i < count;i ++)
			{
				var item = items[i];
				if(item != null && item.ConfigId == id)
					return item;
			}
		}
		return null;
	}
	public DBObject FindItem(string name)
	{
		var items   = mItems;
		var count   = items.Count;
		//
		if(count > 0)
		{
			for(var i = 0;i < count;i ++)
			{
				var item = items[i];
				if(item != null && item.ConfigName == name)
					return item;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns null when no item has the id.
	/// </summary>
	public T PopRuntime<T>(int id) where T : DBObjectRuntime
	{
		var obj = FindItem(id);
		return obj != null?obj.PopRuntime<T>():null;
	}
	public T PopRuntime<T>(string id) where T : DBObjectRuntime
	{
		var obj = FindItem(id);
		return obj != null?obj.PopRuntime<T>():null;
	}
}
}
