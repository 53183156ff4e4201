/*
 * A contact with name, surname, number and email that also holds a list of child contacts, reached
 * by index or foreach.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EvlaFen
{
    public class PhoneContact : IEnumerable
    {
        private List<PhoneContact> contactList = new List<PhoneContact>();

        public String Nome { get; set; }
        public String Sobrenome { get; set; }
        public String Numero { get; set; }
        public String Email { get; set; }

        public PhoneContact this[int index]
        {
            get { return contactList[index]; }
            // Assigning by index inserts and shifts later entries, and an index equal to the count
            // appends.
            set { contactList.Insert(index, value); }
        }

        public IEnumerator GetEnumerator()
        {
            return contactList.GetEnumerator();
        }
    }
}
