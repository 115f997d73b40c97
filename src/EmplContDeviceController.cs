/*
 * Thin pass-through that looks up employee-contact device records for a given device token through
 * EmplContDeviceDAL.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.Controller.Empanel
{
    public class EmplContDeviceController
    {
        private readonly EmplContDeviceDAL objDAL = new EmplContDeviceDAL();
        public DataSet GetEmplContDeviceId(string deviceToken)
        {
            return objDAL.GetEmplContDeviceId(deviceToken);
        }

    }
}
