/*
 * Checks the two files PhoneManager keeps. SalvarConfig writes the settings file as one Base64
 * block that decrypts to key=value lines. addContact, editContact and excluiContato change the
 * contacts CSV, and loadContactsFromCSV reads it back. Each contacts step reloads from the file,
 * so the checks see what was written rather than the in-memory list.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace EvlaFen.Tests
{
    public class SettingsAndContactsTests
    {
        [Fact]
        public void SavedSettingsAreEncryptedAndDecryptToTheValues()
        {
            Ui.Run(() =>
            {
                // Sets distinctive values, saves them, then restores memory, so only the file
                // carries these values.
                string user = PhoneManager.phoneCfg.RegUser;
                PhoneManager.phoneCfg.RegUser = "conta-7788";
                PhoneManager.SalvaSenha = true;
                PhoneManager.ignoraVersao = "9.9.9";
                PhoneManager.SalvarConfig();
                PhoneManager.phoneCfg.RegUser = user;
                PhoneManager.SalvaSenha = false;
                PhoneManager.ignoraVersao = "";

                string saved = File.ReadAllText(PhoneManager.configFolder + PhoneManager.cfgFileName);
                Assert.True(RijndaelManagedEncryption.IsBase64String(saved));
                // Neither the values nor the key names may appear in the stored text.
                foreach (string plain in new[] { "conta-7788", "salvarsenha", "ignoraVersao", "RegUser" })
                    Assert.DoesNotContain(plain, saved);

                string text = RijndaelManagedEncryption.Decrypt(saved, PhoneManager.crypt_file_pass);
                Assert.Contains("RegUser=conta-7788\n", text);
                // salvarsenha is written as a bare line with no value when password saving is on.
                Assert.Contains("salvarsenha\n", text);
                Assert.Contains("ignoraVersao=9.9.9\n", text);
                Assert.Contains("jsonConfig = {", text);
            });
        }

        [Fact]
        public void ContactsAreAddedEditedAndDeletedInTheCsv()
        {
            Ui.Run(() =>
            {
                // Starts with no contacts file at all.
                File.Delete(PhoneManager.contactsFileName);
                PhoneManager.loadContactsFromCSV();
                PhoneManager.addContact(new PhoneContact { Nome = "Silva, Ana", Numero = "1002", Email = "ana@example.com" });
                // A quote inside a name and an empty email must both survive the CSV round trip.
                PhoneManager.addContact(new PhoneContact { Nome = "Bruno \"B\"", Numero = "1003", Email = "" });
                PhoneManager.loadContactsFromCSV();
                Assert.Equal(new[] { "Silva, Ana", "Bruno \"B\"" }, PhoneManager.contacts.Select(c => c.Nome));
                Assert.Equal("ana@example.com", PhoneManager.contacts[0].Email);

                // The edit passes no email, yet the stored email stays and the other contact is
                // untouched.
                PhoneManager.editContact(new PhoneContact { Nome = "Silva, Ana", Numero = "2002" }, PhoneManager.contacts[0]);
                PhoneManager.loadContactsFromCSV();
                Assert.Equal("2002", PhoneManager.contacts[0].Numero);
                Assert.Equal("ana@example.com", PhoneManager.contacts[0].Email);
                Assert.Equal("Bruno \"B\"", PhoneManager.contacts[1].Nome);

                // excluiContato returns true once it has removed the contact.
                Assert.True(PhoneManager.excluiContato(PhoneManager.contacts[0]));
                PhoneManager.loadContactsFromCSV();
                Assert.Equal("1003", PhoneManager.contacts.Single().Numero);
            });
        }
    }
}
