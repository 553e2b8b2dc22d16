/*
 * Contract letting objects describe themselves and receive an action's service data and feedback.
 */
namespace DalvaTo
{
    internal interface IActionInitiator
    {
        string GetObjDescription();
        void ProcessActionResult(ActionServiceData serviceData, ActionFeedbackData feedback);
    }
}
