/*
 * A marker interface with no members.
 */
namespace MelsaZa
{
	public interface IField
	{
	}
}
