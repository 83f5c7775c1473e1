/*
 * Pairs a message's text with its sender user and compares the two by value.
 */
namespace Nornerio.Bamboo.Hyperlink.Types
{
	public class MessageContentsHyperlink : IHyperlink
	{
		[Parsers.CommField("message/content-text")] 
		public string textContent;

		[Parsers.CommField("message/sender-user")]
		public string senderUser;

		protected bool Equals(MessageContentsHyperlink other)
		{
			return textContent == other.textContent && senderUser == other.senderUser;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj.GetType() != GetType())
			{
				return false;
			}

			return this.Equals((MessageContentsHyperlink) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The sender hash is multiplied by 397 and XORed with the text hash, wrapping on
				// overflow. Null fields count as 0, consistent with Equals comparing the same two
				// fields.
				return ((senderUser != null ? senderUser.GetHashCode() : 0) * 397) ^ (textContent != null ? textContent.GetHashCode() : 0);
			}
		}
	}
}
