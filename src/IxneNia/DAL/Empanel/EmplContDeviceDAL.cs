/*
 * Looks up a contact device's ID from its device token through one stored procedure, without a
 * flag.
 */
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class EmplContDeviceDAL
    {
        public DataSet GetEmplContDeviceId(string deviceToken)
        {
            return DBHelper.ExecuteProcedure("GetEmplContDeviceId", "p_DeviceToken", deviceToken);
        }
    }
}
