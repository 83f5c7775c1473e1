/*
 * Has no fields and no equality overrides, so instances compare by reference.
 */
namespace Nornerio.Bamboo.Hyperlink.Types
{
	public class MessageSenderHyperlink : IHyperlink
	{
	}
}
