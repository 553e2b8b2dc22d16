/*
 * Defines four named FluentValidation rule sets over Msg, and callers pick which ones to run by
 * name. NotRoot rejects messages from the DRALARIA_ROOT source type. NotConfiguration and
 * NotAccountManagment reject listed Action values. IsACR requires an ACR param on some
 * configuration actions.
 */
using FluentValidation;
using DRAREREX.Misc;

namespace dralaria.idk.module.services.validation;

public class MsgValidator : AbstractValidator<Msg>
{
    public MsgValidator()
    {
        RuleSet(
            nameof(NotRoot),
            NotRoot
        );
        RuleSet(
            nameof(NotConfiguration),
            NotConfiguration
        );
        RuleSet(
            nameof(NotAccountManagment),
            NotAccountManagment
        );
        RuleSet(
            nameof(IsACR),
            IsACR
        );
    }

    private void NotRoot()
    {
        RuleFor(x => x.SourceType)
            .NotEqual("DRALARIA_ROOT");
    }

    private void NotConfiguration()
    {
        // Continue lets every NotEqual check run. A single Action value can equal at most one of
        // them, so at most one failure is reported.
        RuleFor(x => x.Action)
            .Cascade(CascadeMode.Continue)
            .NotEqual("INIT")
            .NotEqual("DISABLE_OBJ")
            .NotEqual("ENABLE_OBJ")
            .NotEqual("SET_PARAMS")
            .NotEqual("DELETE");
    }

    private void NotAccountManagment()
    {
        RuleFor(x => x.Action)
            .Cascade(CascadeMode.Continue)
            .NotEqual("SETUP_LEVEL")
            .NotEqual("SETUP_DELLEVEL")
            .NotEqual("SETUP_PERSON")
            .NotEqual("SETUP_DELPERSON")
            .NotEqual("USER_REMOVED")
            .NotEqual("SETUP_TIMEZONE")
            .NotEqual("SETUP_DELTIMEZONE")
            .NotEqual("SETUP_HOLIDAY")
            .NotEqual("PERSON_CHANGE_AREA")
            .NotEqual("SETUP_DEPARTMENT")
            .NotEqual("SETUP_DELDEPARTMENT")
            .NotEqual("SETUP_CII")
            .NotEqual("SETUP_DELCII");
    }

    private void IsACR()
    {
        // The condition applies only to INIT, DISABLE_OBJ and DELETE. Any other action passes this
        // rule set whether or not ACR is present.
        When(x => x.Action == "INIT" || x.Action == "DISABLE_OBJ" || x.Action == "DELETE", IsGenerateFromACR);
    }

    private void IsGenerateFromACR()
    {
        // Only the presence of the ACR param is checked, not its value.
        RuleFor(x => x)
            .Must(x => x.ContainsParam("ACR"));
    }
}
