/*
 * Search option adding nothing beyond the inherited Weight setting.
 */
namespace ZenroNor
{
public class SearchWeakest : SearchOption {
	public SearchWeakest(){
	}
}
}
