/*
 * Enumerates seven kinds of model change, such as start and deletion.
 */
namespace Jalvimex.OneTime.Model
{
	public enum ModelChangedAction
	{
		Created,
		Started,
		Stopped,
		Added,
		Deleted,
		Changed,
		NamesChanged
	}
}
