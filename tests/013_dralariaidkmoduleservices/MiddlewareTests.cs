using System;
using System.Collections.Generic;
using System.Linq;
using dralaria.boilerplate.data.enumeration;
using dralaria.boilerplate.data.model;
using dralaria.idk.module.interfaces;
using dralaria.idk.module.proto.detail;
using dralaria.idk.module.services.handlers;
using dralaria.idk.module.services.middleware;
using dralaria.idk.module.services.validation;
using dralaria.lib.driver.extension;
using DRAREREX.Misc;
using FluentValidation;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Xunit;

namespace Tests.IdkModuleServices
{
    class Words<T> : IStringLocalizer<T>
    {
        public LocalizedString this[string name] => new LocalizedString(name, name);
        public LocalizedString this[string name, params object[] arguments] => this[name];
        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => Enumerable.Empty<LocalizedString>();
    }

    class Formatter : IIdentifierFormatter
    {
        public FormattedIdentifier Result;
        public FormattedIdentifier ToFormattedIdentifier(IIdentifier identifier, CardFormat format) => Result;
    }

    class Logs : ILogger<ITimeCorrectionService>
    {
        public readonly List<LogLevel> Levels = new List<LogLevel>();
        public void Log<TState>(LogLevel level, EventId id, TState state, Exception e, Func<TState, Exception, string> f) => Levels.Add(level);
        public bool IsEnabled(LogLevel level) => true;
        public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;
    }

    public class MiddlewareTests
    {
        static DataService users()
        {
            var data = new DataService();
            var ann = new User { Id = "7", Uid = "u-7", Name = "Ann" };
            ann.ExtendedParams["surname"] = "Lee";
            ann.Identifiers.Add(new Identifier<Wiegand>(new Wiegand(12, 3456)));
            data.IntellectUsers[ann.Id] = ann;
            return data;
        }

        [Fact]
        public void CardEventGetsUserAndCard()
        {
            var formatter = new Formatter();
            var mw = new IdentifierMiddleware(users(), formatter, new Words<IdentifierMiddleware>());
            var msg = new Msg("READER", "1", "ACCESS_IN", "Door opened.");
            msg.Set("identifier", new Identifier<Wiegand>(new Wiegand(12, 3456)));
            Assert.True(mw.NeedProcessed(msg));
            mw.Processed(ref msg);
            Assert.Equal("Door opened. user: Ann Lee. card: (12) 3456", msg.GetParam("param0"));
            Assert.Equal("7", msg.GetParam("param1"));
            Assert.False(msg.ContainsParam("identifier"));

            // an unknown smart card: no user, the formatter's text replaces the raw card
            formatter.Result = new FormattedIdentifier("m", "04A1B2");
            msg = new Msg("READER", "1", "ACCESS_DENIED");
            msg.Set("identifier", new Identifier<SmartCard>(new SmartCard("1234")));
            mw.Processed(ref msg);
            Assert.Equal("card: (m) 04A1B2", msg.GetParam("param0"));
            Assert.False(msg.ContainsParam("param1"));
            Assert.Equal("04A1B2", msg.GetParam("card"));
        }

        [Fact]
        public void PersonUidGetsUser()
        {
            var mw = new PersonMiddleware(users(), new Words<PersonMiddleware>());
            var msg = new Msg("READER", "1", "ACCESS_IN", "Door opened");
            msg.SetParam("person_uid", "u-7");
            Assert.True(mw.NeedProcessed(msg));
            mw.Processed(ref msg);
            Assert.Equal("Door opened. user: Ann Lee. ", msg.GetParam("param0"));
            Assert.Equal("7", msg.GetParam("param1"));
            Assert.False(msg.ContainsParam("person_uid"));
        }

        [Fact]
        public void TimeCorrection()
        {
            var log = new Logs();
            var service = new TimeCorrectionService(log);
            var past = DateTime.UtcNow.AddHours(-1);
            Assert.Equal(past, service.CorrectTime(past));
            Assert.True(service.CorrectTime(DateTime.UtcNow.AddMinutes(10)) < DateTime.UtcNow.AddMinutes(1));
            service.CorrectTime(DateTime.UtcNow.AddHours(2));
            service.CorrectTime(new DateTime(1800, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            Assert.Equal(new[] { LogLevel.Warning, LogLevel.Error, LogLevel.Error }, log.Levels.ToArray());
        }

        [Fact]
        public void ValidatorRuleSets()
        {
            var validator = new MsgValidator();
            Func<Msg, string, bool> ok = (m, set) => validator.Validate(m, o => o.IncludeRuleSets(set)).IsValid;
            var init = new Msg("DRALARIA_READER", "1", "INIT");
            Assert.False(ok(init, "NotConfiguration"));
            Assert.False(ok(init, "IsACR"));
            init.SetParam("ACR", "1");
            Assert.True(ok(init, "IsACR"));
            Assert.False(ok(new Msg("DRALARIA_ROOT", "1", "EVENT"), "NotRoot"));
            Assert.False(ok(new Msg("X", "1", "SETUP_PERSON"), "NotAccountManagment"));
            Assert.True(ok(new Msg("X", "1", "ACCESS_IN"), "NotAccountManagment"));
        }
    }
}
