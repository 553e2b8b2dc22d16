using System.Collections.Generic;
using System.Linq;
using RalsalioTerminal;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using Xunit;
using static MA5G_generic_commands;

namespace Tests.ThriftRalsalioLite
{
    /// <summary>The generated client over the binary protocol against the terminal stand-in on loopback TCP.</summary>
    public class ThriftClientTests : System.IDisposable
    {
        readonly Terminal _terminal = new Terminal(2) { Print = s => { } };
        readonly TSocket _socket;
        readonly Client _client;

        public ThriftClientTests()
        {
            _terminal.Start(0);
            _socket = new TSocket("127.0.0.1", _terminal.Port, 5000);
            _socket.Open();
            _client = new Client(new TBinaryProtocol(_socket));
        }

        public void Dispose()
        {
            _socket.Close();
            _terminal.Stop();
        }

        [Fact]
        public void UsersGoToTheTerminalAndComeBackWithTheAskedFields()
        {
            var eve = new User_DB_record { Name_UTF8 = "Eve", First_name_UTF8 = "Moss", Schedule_nb = 3,
                Templates = new List<User_templates> { new User_templates { Template_number = 2, Template_data = new byte[] { 1, 2, 255 }, Template_type = Bio_template_type.pkmat } } };
            _client.user_DB_set_users(new Dictionary<string, User_DB_record> { { "5", eve } }, false);

            var back = _client.user_DB_get_users(new THashSet<string> { "5", "6" }, new THashSet<User_DB_fields> { User_DB_fields.name, User_DB_fields.templates })["5"];
            Assert.Equal("Eve", back.Name_UTF8);
            Assert.Equal(new byte[] { 1, 2, 255 }, back.Templates.Single().Template_data);
            Assert.Equal(Bio_template_type.pkmat, back.Templates[0].Template_type);
            Assert.Equal(1, _client.user_DB_get_status(User_type.enrolled).Size);
        }

        [Fact]
        public void ADeclaredErrorOfTheTerminalIsThrownAsItsType()
        {
            var users = new[] { "1", "2", "3" }.ToDictionary(id => id, id => new User_DB_record { Name_UTF8 = id });
            Assert.Throws<DB_full_error>(() => _client.user_DB_set_users(users, false));
            Assert.Throws<Invalid_schedule_index>(() => _client.access_schedule_delete(new List<sbyte> { 0 }));
        }

        [Fact]
        public void AnUnservedCallFailsAndTheNextCallStillGetsItsOwnReply()
        {
            var error = Assert.Throws<TApplicationException>(() => _client.display_text("hello", new XY_coordinates(), 1));
            Assert.Equal(TApplicationException.ExceptionType.UnknownMethod, error.Type);
            Assert.Equal(0, _client.transaction_log_get_status(new Transaction_log_filter()).Log_status.Size);
        }
    }
}
