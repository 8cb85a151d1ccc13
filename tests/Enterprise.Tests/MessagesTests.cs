/*
 * Walks the messages screens as the manager and the owner from the seeded data: the unread notice,
 * paging the inbox, switching between inbox and sent, reading, marking read, deleting, and
 * composing to labor types or chosen employees. Helpers log in and open the inbox, find a rendered
 * row by its text, and wait out the tap guard between repeated commands. Several tests log out and
 * back in as the other user to check that an action by one is seen by the other, so mail state
 * persists across logins within one session.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Messages as the two users of data.json see them: the manager's inbox holds "Fryer repair"
    /// (unread), "December targets" (unread, from the owner) and "Holiday hours"; the manager sent
    /// "Borrow cheddar", "Inventory count done" and "Weekend shifts".
    /// </summary>
    public class MessagesTests
    {
        /// <summary>A command ignores taps for 0.7 s after it ran (ButtonHelper).</summary>
        static void Pause() => Thread.Sleep(800);

        /// <summary>The rendered list row that shows text.</summary>
        static string Row(AppSession session, string text) =>
            session.Text.Split('\n').First(line => line.Contains("row:") && line.Contains(text));

        /// <summary>
        /// Must start from the login screen; it logs in and taps through Messages to the inbox
        /// list.
        /// </summary>
        static void OpenInbox(AppSession session, string email, string password)
        {
            session.Login(email, password);
            session.Screen.Tap("Messages");
            session.Screen.Tap("(Inbox)");
        }

        [Fact]
        public void MessagesMenuShowsThatUnreadMailWaits()
        {
            using var session = new AppSession();
            session.Login(AppSession.Manager, AppSession.ManagerPassword);
            session.Screen.Tap("Messages");
            session.Shows("=== Messages ===", "You have unread mail", "(Inbox)", "(Sent)", "(Compose)");
        }

        [Fact]
        public void InboxShowsFiveMailsAtATimeShowMoreAddsTheRestAndRefreshStartsAgain()
        {
            using var session = new AppSession();
            OpenInbox(session, AppSession.Owner, AppSession.OwnerPassword);
            // The owner's inbox: six mails, and "Year-end inventory" too from its deferred date on.
            int total = DateTime.Today >= new DateTime(2026, 12, 20) ? 7 : 6;
            // The first page shows five mails, a count of five over the total, and a Show more
            // button.
            var text = session.Shows("Out sick tomorrow", "Health inspection Friday", "Mileage log", "5/" + total, "(Show more)");
            Assert.DoesNotContain("Holiday hours", text);
            // This mail never appears in the owner's inbox, not even after Show more.
            Assert.DoesNotContain("Schedule swap", text);

            session.Screen.Tap("(Show more)");
            // Show more adds all the remaining mails at once, so the count reaches the total and
            // the button disappears.
            text = session.Shows("Out sick tomorrow", "Holiday hours", total + "/" + total);
            Assert.DoesNotContain("(Show more)", text);
            Assert.DoesNotContain("Schedule swap", text);

            // Refresh reloads from the start and goes back to a single page of five.
            session.Screen.Tap("(Refresh)");
            text = session.Shows("Out sick tomorrow", "5/" + total, "(Show more)");
            Assert.DoesNotContain("Holiday hours", text);
        }

        [Fact]
        public void SentAndInboxButtonsSwitchTheList()
        {
            using var session = new AppSession();
            OpenInbox(session, AppSession.Manager, AppSession.ManagerPassword);
            session.Shows("Fryer repair", "3/3");

            // Sent rows show recipients and then the send time; several recipients are joined with
            // commas.
            session.Screen.Tap("(Sent)");
            var text = session.Shows("3/3");
            Assert.Contains("Rita Novak | 12/12/2026 11:30", Row(session, "Borrow cheddar"));
            Assert.Contains("Pat Lee | 12/10/2026 8:15", Row(session, "Inventory count done"));
            Assert.Contains("Lisa Chen, Omar Haddad | 12/4/2026 12:00", Row(session, "Weekend shifts"));
            Assert.DoesNotContain("Fryer repair", text);

            session.Screen.Tap("(Inbox)");
            text = session.Shows("Fryer repair", "December targets", "Holiday hours");
            Assert.DoesNotContain("Borrow cheddar", text);
        }

        [Fact]
        public void OpenedInboxMailShowsItsTextAndTurnsReadForItsSenderToo()
        {
            using var session = new AppSession();
            OpenInbox(session, AppSession.Manager, AppSession.ManagerPassword);
            // An unread row begins with New, then the sender.
            Assert.Contains("row: New | Pat Lee", Row(session, "December targets"));

            session.Screen.Tap("December targets");
            session.Shows("=== Message Details ===", "December targets", "From: Pat Lee", "To: Sam Ortiz, Rita Novak, Dave Kim",
                "December sales targets are posted; labor stays under 28%.");
            session.Screen.Back();
            // Opening the mail marks it read, but the list drops the New mark only after Refresh.
            session.Screen.Tap("(Refresh)");
            Assert.DoesNotContain("New", Row(session, "December targets"));

            session.Screen.Back();
            session.Screen.Back();
            session.Screen.Tap("(Logout)");
            // The sender's view shows read state for each recipient: the one who just opened the
            // mail has today's date, another read it earlier, and an unread recipient has no Read
            // mark.
            OpenInbox(session, AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Tap("(Sent)");
            session.Screen.Tap("December targets");
            session.Shows("From: Pat Lee", "To: Sam Ortiz, Rita Novak, Dave Kim");
            Assert.Contains("Sam Ortiz | Read | " + DateTime.Today.ToString("M/d/yyyy"), Row(session, "Sam Ortiz"));
            Assert.Contains("Rita Novak | Read | 12/3/2026 10:00", Row(session, "Rita Novak"));
            Assert.DoesNotContain("Read", Row(session, "Dave Kim"));
        }

        [Fact]
        public void MarkReadClearsTheNewMarksAndTheUnreadNotice()
        {
            using var session = new AppSession();
            OpenInbox(session, AppSession.Manager, AppSession.ManagerPassword);
            // Each tap marks only the top unread mail, so the second mail stays new.
            session.Screen.Tap("(Mark read)");
            Assert.DoesNotContain("New", Row(session, "Fryer repair"));
            Assert.Contains("New", Row(session, "December targets"));
            // Without the pause, the second tap would fall inside the guard time and be ignored.
            Pause();
            session.Screen.Tap("(Mark read)");
            // Once no mail is unread, the Mark read button is hidden.
            Assert.DoesNotContain("(Mark read)", session.Text);

            session.Screen.Tap("(Refresh)");
            Assert.DoesNotContain("New", session.Text);
            session.Screen.Back();
            session.Screen.Back();
            session.Screen.Tap("Messages");
            // With all mail read, the menu no longer shows the unread notice.
            Assert.DoesNotContain("You have unread mail", session.Shows("(Inbox)"));
        }

        [Fact]
        public void DeleteAsksFirstThenRemovesTheMailForGood()
        {
            using var session = new AppSession();
            OpenInbox(session, AppSession.Manager, AppSession.ManagerPassword);
            session.Screen.Tap("(Delete)");
            // Delete asks for confirmation first, and Cancel keeps the mail.
            session.Shows("ALERT Delete: Are you sure you want to delete the mail?");
            session.Screen.Tap("(Cancel)");
            Assert.DoesNotContain("ALERT", session.Shows("Fryer repair"));

            Pause();
            session.Screen.Tap("(Delete)");
            session.Screen.Tap("(OK)");
            var text = session.Shows("December targets", "Holiday hours");
            Assert.DoesNotContain("Fryer repair", text);

            session.Screen.Tap("(Refresh)");
            // After Refresh the count is two of two, so the deletion reached the stored data, not
            // only the displayed list.
            text = session.Shows("December targets", "Holiday hours", "2/2");
            Assert.DoesNotContain("Fryer repair", text);
        }

        [Fact]
        public void MailToALaborTypeOfAStoreReachesTheEmployeesHoldingIt()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Tap("Messages");
            session.Screen.Tap("(Compose)");
            // Choosing a store and then the Labor kind makes the recipient picker list labor
            // types.
            session.Screen.Tap("Riverside");
            session.Screen.Tap("(Labor)");
            session.Screen.Tap("(Compose)");
            session.Screen.Tap("(To...)");
            session.Shows("row: Manager", "row: Cook", "row: Cashier");
            // Choosing a labor type addresses every employee of that store who holds it; here that
            // is a single person.
            session.Screen.Tap("row: Manager");
            session.Screen.Tap("(Done)");
            session.Screen.Type("Subject", "Truck day");
            session.Screen.Type("Message", "The truck comes Tuesday at 7.");
            session.Screen.Tap("(Send)");
            session.Shows("ALERT Sent: Mail has been sent");
            session.Screen.Tap("(OK)");
            session.Shows("=== Messages ===", "(Inbox)", "(Sent)");

            session.Screen.Back();
            session.Screen.Tap("(Logout)");
            session.Login(AppSession.Manager, AppSession.ManagerPassword);
            session.Screen.Tap("Messages");
            session.Screen.Tap("(Inbox)");
            // The manager's inbox now holds a fourth mail, marked new and dated today.
            session.Shows("4/4");
            Assert.Contains("row: New | Pat Lee | " + DateTime.Today.ToString("M/d/yyyy"), Row(session, "Truck day"));
            session.Screen.Tap("Truck day");
            // The details list the recipient by name, not by labor type.
            session.Shows("From: Pat Lee", "To: Sam Ortiz", "The truck comes Tuesday at 7.");
        }

        [Fact]
        public void ComposeAndSendWaitForTheirChoicesAndEmployeesCanBeChosen()
        {
            using var session = new AppSession();
            session.Login(AppSession.Owner, AppSession.OwnerPassword);
            session.Screen.Tap("Messages");
            session.Screen.Tap("(Compose)");
            session.Screen.Tap("Riverside");
            // Compose stays disabled until a recipient kind is chosen.
            session.Shows("(Compose) [disabled]");
            session.Screen.Tap("(Employee)");
            session.Screen.Tap("Airport");
            session.Screen.Tap("(Compose)");

            // Send stays disabled until recipients, a subject and a message are all set; a subject
            // of only a space counts as empty.
            session.Shows("(Send) [disabled]");
            session.Screen.Tap("(To...)");
            session.Shows("row: Sam Ortiz", "row: Lisa Chen", "row: Omar Haddad", "row: Rita Novak", "row: Jake Miller", "row: Ana Silva", "row: Ben Carter");
            session.Screen.Tap("row: Sam Ortiz");
            session.Screen.Tap("row: Ana Silva");
            session.Screen.Tap("(Done)");
            session.Screen.Type("Subject", "Cheddar");
            session.Shows("(Sam Ortiz, Ana Silva)", "(Send) [disabled]");
            session.Screen.Type("Message", "Two cases go to Riverside today.");
            Assert.DoesNotContain("(Send) [disabled]", session.Text);
            session.Screen.Type("Subject", " ");
            session.Shows("(Send) [disabled]");
            session.Screen.Type("Subject", "Cheddar");
            session.Screen.Tap("(Send)");
            session.Screen.Tap("(OK)");

            session.Screen.Tap("(Sent)");
            // The sent list shows both chosen recipients on the new mail.
            Assert.Contains("Sam Ortiz, Ana Silva", Row(session, "Cheddar"));
        }
    }
}
