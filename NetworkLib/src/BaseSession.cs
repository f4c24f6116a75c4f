namespace NetworkLib
{
	/// <summary>
	/// One connected peer of a network server; Dele_DeleteSession names it by its session id.
	/// </summary>
	public class BaseSession
	{
		protected uint m_nSessID = 0;

		public uint SessID { get { return m_nSessID; } }
	}
}
