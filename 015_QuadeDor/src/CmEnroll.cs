/*
 * Runs one fingerprint enrollment on the device and turns its final reply into templates for the
 * caller. It builds a user record with fixed name fields, a block of finger templates and an
 * access rule that uses the terminal and finger biometrics. It sends the enroll request, then
 * reads replies until one carries the final result. Each returned template is appended to the list
 * shared with the caller and reported as CAPTURE_DONE. Any failure is reported as CAPTURE_FAILED,
 * and Send always returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using Newtonsoft.Json;
using QuadeDor.Interfaces;
using JaldeRen;
using Thrift.Collections;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
    class CmEnroll : ICommands
    {
        ISendMsg _msgSender;
        private SByte _nubOfFinger;
        private bool _enableIntermediateReplies;
        private Client _client;
        private Msg _mess;
        private List<RalsalioLite_run.Template> _templates;
        private sbyte _firstFinger;

        /// <summary>
        /// The templates list is owned by the caller and only appended to here. The defaults, 4
        /// fingers starting at finger 1, enroll template numbers 1 to 4.
        /// </summary>
        internal CmEnroll(Client client, Msg mess, List<RalsalioLite_run.Template> templates, ISendMsg send, SByte nubOfFinger = 4, SByte firstFinger = 1,
            bool enableIntermediateReplies = false)
        {
            _templates = templates;
            _mess = mess;
            _client = client;
            _nubOfFinger = nubOfFinger;
            _enableIntermediateReplies = enableIntermediateReplies;
            _msgSender = send;
            _firstFinger = firstFinger;
        }

        public Msg Send()
        {
            var enrollResult = new List<Bio_enroll_operation_reply>();
            var result = new Bio_enroll_operation_reply();
            try
            {
                var user = new User_DB_record();
                user.Name_UTF8 = "Test";
                user.First_name_UTF8 = "Test";
                var userTemplates = new List<User_templates>();
                // One template slot is created per finger number from _firstFinger up to, but not
                // including, _firstFinger + _nubOfFinger. With firstFinger 2 and nubOfFinger 3,
                // the numbers are 2, 3 and 4.
                for (SByte i = _firstFinger; i < _firstFinger + _nubOfFinger; i++)
                {
                    var userTemplate = new User_templates();
                    userTemplate.Bio_status = Bio_status.safe;
                    userTemplate.Template_number = i;
                    userTemplate.Template_type = Bio_template_type.pkcompv2;
                    userTemplate.Template_data = new byte[256];
                    userTemplates.Add(userTemplate);
                }



                user.Templates = userTemplates;

                var ruleTriggerCheck = new User_rule_trigger_check();
                ruleTriggerCheck.External_port = false;
                ruleTriggerCheck.Finger_bio = true;

                var ruleReferenceCheck = new User_rule_reference_check();
                ruleReferenceCheck.Terminal = true;

                var ruleControlCheck = new User_rule_control_check();
                ruleControlCheck.Finger_bio_control = true;

                var userAccessRule = new User_access_rule();
                userAccessRule.Trigger_check = ruleTriggerCheck;
                userAccessRule.Reference_check = ruleReferenceCheck;
                userAccessRule.Control_check = ruleControlCheck;

                user.Access_rule = userAccessRule;
                // Progress, finish and result events are requested, so the device can send several
                // replies before the final one.
                var asyncEvents = new List<Bio_async_event>();
                asyncEvents.Add(Bio_async_event.PROGRESS);
                asyncEvents.Add(Bio_async_event.FINISH);
                asyncEvents.Add(Bio_async_event.RESULT);
                var opts = new Bio_enroll_optional_param();
                opts.Events = asyncEvents;
                opts.Require_best_images = true;
                opts.Bio1_template_format = Bio_template_type.pkcompv2;
                // Send and receive are separate calls: the request goes out once, and the recv
                // calls below read each reply in turn.
                _client.send_biofinger_enroll(0, 100, Enrollment_type.store, _nubOfFinger, "999999", user, true, opts);

                result = _client.recv_biofinger_enroll();
                enrollResult.Add(result);
                // Replies are read until the Thrift isset flag shows that final_result was filled
                // in, and every reply is kept in enrollResult. An exception during this wait ends
                // in CAPTURE_FAILED.
                while (!result.__isset.final_result)
                {
                    result = _client.recv_biofinger_enroll();
                    enrollResult.Add(result);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] CmEnroll catch: " + ex.Message);
                _msgSender.SendExtensionMessage("CAPTURE_FAILED", null);
                return null;
            }

            // A null result, a failed result and an empty template list each log their own cause,
            // then fall through to the single CAPTURE_FAILED message at the end.
            var finalResult = result?.Final_result ?? null;
            if (finalResult == null)
            {
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] CmEnroll failed with no result");
            }
            else if (!finalResult.Success)
            {
                Trace.TraceWarning(
                    string.Format("[ralsalio:{0}] CmEnroll failed with no success. Cause is {1}", _msgSender.CoreId,
                        finalResult.Cause));
                
            }
            else if (finalResult.Bio1_templates == null || finalResult.Bio1_templates.Count == 0)
            {
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] CmEnroll failed with no Bio1_templates");
            }
            else
            {
                foreach (var template in finalResult.Bio1_templates)
                {
                    // A quality of 0 is reported as "OK". Any other value is scaled from 0–255 to
                    // a percentage and truncated: 255 gives "100%" and 128 gives "50%" (128 / 2.55
                    // = 50.19).
                    var quality = template.Template_quality == 0 ? "OK" : Convert.ToString((int)(template.Template_quality / 2.55)) + "%";
                    // A template number of 0 from the device is mapped to _firstFinger.
                    // TemplateNumber is set to true for every template the device returns.
                    var temp = new RalsalioLite_run.Template
                    {
                        FingerprintTemplate = template.Template_data,
                        FingerprintNumber = (RalsalioLite_run.Finger)(template.Template_number == 0 ? _firstFinger : template.Template_number),
                        TemplateNumber = true,
                        BioStatus = template.Bio_status,
                        TemplateType = template.Template_type
                    };

                    _templates.Add(temp);
                    Trace.TraceInformation(string.Format("[ralsalio:{0}] CmEnroll {1} with {2} {3} {4}", _msgSender.CoreId, "CAPTURE_DONE",
                        temp.BioStatus, temp.FingerprintNumber, temp.TemplateType));
                    _msgSender.SendExtensionMessage("CAPTURE_DONE", new Dictionary<string, object> { { "quality", quality } });
                }

                return null;
            }

            // Reached only from the three failure branches above, because the success branch
            // returns first.
            _msgSender.SendExtensionMessage("CAPTURE_FAILED", null);
            return null;
        }
    }
}
