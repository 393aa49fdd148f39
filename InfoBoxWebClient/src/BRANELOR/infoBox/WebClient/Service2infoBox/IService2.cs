namespace BRANELOR.infoBox.WebClient.Service2infoBox {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Service2infoBox.IService2")]
    public interface IService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService2/DoFunction", ReplyAction="http://tempuri.org/IService2/DoFunctionResponse")]
        System.IO.Stream DoFunction(System.IO.Stream Funktion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService2/DoFunctionString", ReplyAction="http://tempuri.org/IService2/DoFunctionStringResponse")]
        string[] DoFunctionString(string[] Funktion);
    }
}
