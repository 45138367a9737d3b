/*
 * Contacts are added to the user in the order Carol, Bob, Anna and are then sorted. The group is
 * added to the user before it receives contacts, and both sides of that link are printed. A
 * message thread carrying Anna's number is filed with the user, and her unread state is printed
 * before and after SetAsRead.
 */
using System;
using System.Linq;
using SeldaRix.Data;
using SeldaRix.Data.History;

// Builds a small phone book for a user with SeldaRix.Data and prints it: groups, contacts with
// their default numbers, a number lookup and a message thread filed under its contact.
class Program
{
    static void Main()
    {
        var user = new AppUser { Number = "100", Comment = "Me" };

        var anna = new Contact { Id = 1, Comment = "Anna", Number = "101", AppUser = user };
        // Bob has no Number of his own. DefaultPhoneId 1 matches the Id of the first phone added
        // next, 600700800.
        var bob = new Contact { Id = 2, Comment = "Bob", AppUser = user, DefaultPhoneId = 1 };
        bob.Add(new Phone { Id = 1, Number = "600700800", Comment = "Mobile" });
        bob.Add(new Phone { Id = 2, Number = "221234567", Comment = "Home", CLIR = true });
        var carol = new Contact { Id = 3, Comment = "Carol", Number = "102", AppUser = user };
        user.Contacts.Add(carol);
        user.Contacts.Add(bob);
        user.Contacts.Add(anna);
        // The contacts were added as Carol, Bob, Anna, so the printed order is the one this call
        // produces.
        user.SortContacts(SortingType.DefaultSorting, true);

        var team = new Group { Id = 1, Comment = "Team" };
        user.Add(team);
        team.AddContact(anna);
        team.AddContact(carol);

        Console.WriteLine("Book of " + user.Comment + " (" + user.Number + ")");
        foreach (Contact c in user.Contacts)
            Console.WriteLine("  {0,-6} {1,-10} groups: {2}", c.Comment, c.DefaultNumberText,
                string.Join(", ", c.Groups.Select(g => g.Comment)));
        foreach (Group g in user.Groups)
            Console.WriteLine("Group " + g.Comment + ": " + string.Join(", ", g.Contacts.Select(c => c.Comment)));

        // Among the numbers set here, 600700800 exists only as one of Bob's phones, not as any
        // contact's own Number.
        Console.WriteLine("Who has 600700800? " + string.Join(", ", user.GetMatchingContactsForNumber("600700800").Select(c => c.Comment)));

        // The thread carries Anna's number 101 and is marked unread, which the two HasUnread lines
        // below report on.
        var thread = new SmsLogItem { Number = "101", IsIncomming = true, IsUnread = true };
        thread.ContentList.Add(new SmsLogItem.SmsContentItem { Content = "See you at ten", ArrivalTime = DateTime.Now });
        user.Add(thread);
        Console.WriteLine("Anna has unread messages: " + anna.HasUnread());
        anna.SetAsRead();
        Console.WriteLine("After reading: " + anna.HasUnread());
    }
}
