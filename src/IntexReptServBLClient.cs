using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WPFExcelReport
{
    /// <summary>
    /// The report service: it runs one command, with its parameters' names and values, on the
    /// company database and sends the rows back.
    /// </summary>
    [ServiceContract]
    public interface IIntexReptServBL
    {
        [OperationContract]
        DataSet GetData(string commandText, string[] parameterNames, object[] parameterValues);
    }

    public class IntexReptServBLClient : ClientBase<IIntexReptServBL>, IIntexReptServBL
    {
        public IntexReptServBLClient()
        {
        }

        public IntexReptServBLClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public DataSet GetData(string commandText, string[] parameterNames, object[] parameterValues)
        {
            return Channel.GetData(commandText, parameterNames, parameterValues);
        }
    }
}
