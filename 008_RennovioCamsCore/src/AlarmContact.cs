using System;
using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Abstract base class for email and SMS contacts.
    /// </summary>
    public abstract class Contact
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Indicates whether or not this record has been saved or not.
        /// Used to display unsaved records in the Contacts and Groups lists as red.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Base constructor, does nothing but for subclasses.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public Contact(int id, string name, bool saved)
        {
            Id = id;
            Name = name;
            Saved = saved;
        }
    }

    /// <summary>
    /// Email contact, defines email address in addition to id/name from base.
    /// </summary>
    public class EmailContact : Contact
    {
        public string Address { get; set; }

        /// <summary>
        /// Constructor, calls base first then sets remaining fields.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="address"></param>
        public EmailContact(int id, string name, string address, bool saved) : base(id, name, saved)
        {
            Address = address;
        }

        public override string ToString()
        {
            // Unsaved contacts get a "* " prefix, giving "* Name <address>"; saved ones show "Name
            // <address>".
            return String.Format("{0}{1} <{2}>", Saved ? String.Empty : "* ", Name, Address);
        }
    }

    /// <summary>
    /// SMS contact, id/name from base, SMS phone number specified.
    /// </summary>
    public class SmsContact : Contact
    {

        public string PhoneNumber { get; set; }

        /// <summary>
        /// Constructor, calls base first then sets remaining fields.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="phoneNumber"></param>
        public SmsContact(int id, string name, string phoneNumber, bool saved) : base(id, name, saved)
        {
            PhoneNumber = phoneNumber;
        }

        public override string ToString()
        {
            // Uses the same "* " marker for unsaved records as EmailContact, with the phone number
            // in the angle brackets.
            return String.Format("{0}{1} <{2}>", Saved ? String.Empty : "* ", Name, PhoneNumber);
        }
    }

    /// <summary>
    /// Email/SMS contact group containing identifier, name, and list of contacts.
    /// </summary>
    public class ContactGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Contact> Contacts { get; set; }
        /// <summary>
        /// Indicates whether or not this record has been saved or not.
        /// Used to display unsaved records in the Contacts and Groups lists as red.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Constructor to populate group member variables.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="contacts"></param>
        public ContactGroup(int id, string name, List<Contact> contacts, bool saved)
        {
            Id = id;
            Name = name;
            // The caller's list is stored by reference, so later changes to that list show up in
            // the group. It must not be null because ToString reads Contacts.Count.
            Contacts = contacts;
            Saved = saved;
        }

        public override string ToString()
        {
            // The unsaved marker here is " * " with a leading space, e.g. an unsaved group "Night"
            // with 3 members shows " * Night (3 contacts)".
            return String.Format("{0}{1} ({2} contacts)", Saved ? String.Empty : " * ", Name, Contacts.Count);
        }
    }
}
