/*
 * Two outcomes pinned to 0 and 1, so casting either number to Status gives a fixed result.
 */
namespace IxneNia.Model.Enums
{
    public enum Status
    {
        Fail = 0,
        Success = 1
    }
}
