/*
 * Outcome of local receipt validation, including the case where no validation ran.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public enum LocalReceiptValidationResult
    {
        NoValidationPerformed,
        ValidationOK,
        ValidationFailed
    }
}
