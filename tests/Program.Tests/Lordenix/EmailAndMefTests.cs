using System.Linq;
using Lordenix;
using Lordenix.Helpers.Mef;
using Lordenix.Net.Email;
using Xunit;

namespace Program.Tests.Lordenix
{
    public interface IBudgetReader { }

    public interface IBudgetWriter { }

    public class BudgetStore : IBudgetReader, IBudgetWriter { }

    public interface IBudgetArchive : IBudgetReader { }

    public class BudgetArchive : IBudgetArchive { }

    public class EmailAndMefTests
    {
        /// <summary>
        /// A manager made by the network factory has no defaults: a mail without a from address still
        /// becomes a message, its sender left to the SMTP settings.
        /// </summary>
        [Fact]
        public void MailWithoutSenderOnAFactoryManagerBecomesAMessage()
        {
            var manager = SmtpEmailFactory.CreateNetManager(new LordenixCore("Tests"), "mail.municipality.example", false);
            var mail = new Mail { Subject = "Budget approved" };
            mail.ToAddresses.Add(new EMailAddress("cfo@municipality.example"));

            var message = manager.MailToMailMessage(mail);

            Assert.Equal("cfo@municipality.example", message.To.Single().Address);
            Assert.Null(message.From);
        }

        /// <summary>
        /// A class with two interfaces maps to one of them, the first.
        /// </summary>
        [Fact]
        public void InterfaceOfAClassWithTwoInterfaces()
        {
            var assemblies = new AssemblyList(typeof(BudgetStore).Assembly);

            Assert.Equal(typeof(IBudgetReader), assemblies.GetInterface(typeof(BudgetStore)));
        }

        /// <summary>
        /// A class whose interface extends another, both in the listed assembly, maps to one of them.
        /// </summary>
        [Fact]
        public void InterfaceOfAClassWithAnExtendedInterface()
        {
            var assemblies = new AssemblyList(typeof(BudgetArchive).Assembly);

            Assert.Contains(assemblies.GetInterface(typeof(BudgetArchive)), typeof(BudgetArchive).GetInterfaces());
        }
    }
}
