using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using QuadeDor.modbuswrapper_run;

namespace QuadeDor
{
  /// <summary>
  /// Recognised options are rebuilt from the "encoded" parameter whenever parameters change.
  /// </summary>
  internal class ModbusRule : ModbusTreeBase
  {
    internal ModbusRule(Msg msg) : base(msg)
    {
      _optionsLocker = new object();
      _ruleDigitOptions = new List<RuleDigitOption>();
      _ruleMaskOptions = new List<RuleMaskOption>();
      _ruleIndicatorOptions = new List<RuleIndicatorOption>();
    }

    protected override void onInit(Msg message)
    {
      base.onInit(message);
      updateOptions();
    }

    protected override void onSetParams(Msg oldParams)
    {
      updateOptions();
    }

    private void updateOptions()
    {
      lock (_optionsLocker)
      {
        _ruleDigitOptions.Clear();
        _ruleMaskOptions.Clear();
        _ruleIndicatorOptions.Clear();

        // The parameter is Base64 of text in the system default encoding, which is then parsed as
        // a message.
        Msg mFlat = new Msg(
          Encoding.Default.GetString(
          Convert.FromBase64String(DrarerexParams.GetParam("encoded"))
          ));

        // Option numbers 0..99 are probed; higher numbers are ignored.
        for (int optionNumber = 0; optionNumber < 100; optionNumber++)
        {
          RuleDigitOption ruleDigitOption;
          if (RuleDigitOption.TryCreateOption(mFlat, optionNumber, out ruleDigitOption))
            _ruleDigitOptions.Add(ruleDigitOption);

          string strError = null;
          RuleMaskOption ruleMaskOption;
          if (RuleMaskOption.TryCreateOption(mFlat, optionNumber, out ruleMaskOption, out strError))
            _ruleMaskOptions.Add(ruleMaskOption);
          // A mask option may report an error even when no option is created.
          if (!string.IsNullOrWhiteSpace(strError))
            SendSystemMessage(strError);

          RuleIndicatorOption ruleIndicatorsOption;
          if (RuleIndicatorOption.TryCreateOption(mFlat, optionNumber, out ruleIndicatorsOption))
            _ruleIndicatorOptions.Add(ruleIndicatorsOption);
        }
      }
    }

    /// <summary>
    /// All matching digit and mask options are returned, but only the first matching indicator
    /// option; the result is true if anything matched.
    /// </summary>
    internal bool TryGetSuitableOptions(RegisterValue value,
      out List<RuleDigitOption> digitOptions,
      out List<RuleMaskOption> maskOptions, out RuleIndicatorOption indicatorOption)
    {
      // The same lock as updateOptions, so checks never see a half-rebuilt list.
      lock (_optionsLocker)
      {
        digitOptions = _ruleDigitOptions.Where(digitOption => digitOption.Check(value)).ToList();
        maskOptions = _ruleMaskOptions.Where(maskOption => maskOption.Check(value)).ToList();
        indicatorOption = _ruleIndicatorOptions.FirstOrDefault(indOption => indOption.Check(value));
        return digitOptions.Count > 0 || maskOptions.Count > 0 || indicatorOption != null;
      }
    }

    object _optionsLocker;
    List<RuleDigitOption> _ruleDigitOptions;
    List<RuleMaskOption> _ruleMaskOptions;
    List<RuleIndicatorOption> _ruleIndicatorOptions;
  }
}
