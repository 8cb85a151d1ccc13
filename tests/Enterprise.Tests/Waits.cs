using System.Linq;
using System.Threading;

namespace Enterprise.Tests
{
    /// <summary>
    /// Waiting for an answer on a busy machine: the phone's Settle can return before a request
    /// has left, so this looks again for a while before it fails.
    /// </summary>
    static class Waits
    {
        /// <summary>Asserts the screen shows every one of texts within 10 s.</summary>
        public static string ShowsSoon(this AppSession session, params string[] texts)
        {
            for (int i = 0; i < 100; i++)
            {
                var text = session.Text;
                if (texts.All(text.Contains)) return text;
                Thread.Sleep(100);
            }
            return session.Shows(texts);
        }
    }
}
