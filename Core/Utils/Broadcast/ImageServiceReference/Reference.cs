namespace Core.Utils.Broadcast.ImageServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class Service1SoapClient : System.ServiceModel.ClientBase<Service1Soap>, Service1Soap {
        
        public Service1SoapClient() {
        }
        
        public Service1SoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public Service1SoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Service1SoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Service1SoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageServiceReference.SendImageResponse ImageServiceReference.Service1Soap.SendImage(ImageServiceReference.SendImageRequest request) {
            return base.Channel.SendImage(request);
        }
        
        public void SendImage(Core.Utils.Broadcast.ImageServiceReference.CamData data) {
            ImageServiceReference.SendImageRequest inValue = new ImageServiceReference.SendImageRequest();
            inValue.Body = new ImageServiceReference.SendImageRequestBody();
            inValue.Body.data = data;
            ImageServiceReference.SendImageResponse retVal = ((ImageServiceReference.Service1Soap)(this)).SendImage(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageServiceReference.GetImageResponse ImageServiceReference.Service1Soap.GetImage(ImageServiceReference.GetImageRequest request) {
            return base.Channel.GetImage(request);
        }
        
        public byte[] GetImage(short CamID) {
            ImageServiceReference.GetImageRequest inValue = new ImageServiceReference.GetImageRequest();
            inValue.Body = new ImageServiceReference.GetImageRequestBody();
            inValue.Body.CamID = CamID;
            ImageServiceReference.GetImageResponse retVal = ((ImageServiceReference.Service1Soap)(this)).GetImage(inValue);
            return retVal.Body.GetImageResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageServiceReference.GetLocationResponse ImageServiceReference.Service1Soap.GetLocation(ImageServiceReference.GetLocationRequest request) {
            return base.Channel.GetLocation(request);
        }
        
        public Core.Utils.Broadcast.ImageServiceReference.LocationInfo GetLocation(short CamID) {
            ImageServiceReference.GetLocationRequest inValue = new ImageServiceReference.GetLocationRequest();
            inValue.Body = new ImageServiceReference.GetLocationRequestBody();
            inValue.Body.CamID = CamID;
            ImageServiceReference.GetLocationResponse retVal = ((ImageServiceReference.Service1Soap)(this)).GetLocation(inValue);
            return retVal.Body.GetLocationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageServiceReference.GetCamMoveResponse ImageServiceReference.Service1Soap.GetCamMove(ImageServiceReference.GetCamMoveRequest request) {
            return base.Channel.GetCamMove(request);
        }
        
        public Core.Utils.Broadcast.ImageServiceReference.MoveCamDirections GetCamMove(short CamID) {
            ImageServiceReference.GetCamMoveRequest inValue = new ImageServiceReference.GetCamMoveRequest();
            inValue.Body = new ImageServiceReference.GetCamMoveRequestBody();
            inValue.Body.CamID = CamID;
            ImageServiceReference.GetCamMoveResponse retVal = ((ImageServiceReference.Service1Soap)(this)).GetCamMove(inValue);
            return retVal.Body.GetCamMoveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageServiceReference.MoveResponse ImageServiceReference.Service1Soap.Move(ImageServiceReference.MoveRequest request) {
            return base.Channel.Move(request);
        }
        
        public void Move(string Direction, short CamID) {
            ImageServiceReference.MoveRequest inValue = new ImageServiceReference.MoveRequest();
            inValue.Body = new ImageServiceReference.MoveRequestBody();
            inValue.Body.Direction = Direction;
            inValue.Body.CamID = CamID;
            ImageServiceReference.MoveResponse retVal = ((ImageServiceReference.Service1Soap)(this)).Move(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageServiceReference.ZoomResponse ImageServiceReference.Service1Soap.Zoom(ImageServiceReference.ZoomRequest request) {
            return base.Channel.Zoom(request);
        }
        
        public void Zoom(string Direction, short CamID) {
            ImageServiceReference.ZoomRequest inValue = new ImageServiceReference.ZoomRequest();
            inValue.Body = new ImageServiceReference.ZoomRequestBody();
            inValue.Body.Direction = Direction;
            inValue.Body.CamID = CamID;
            ImageServiceReference.ZoomResponse retVal = ((ImageServiceReference.Service1Soap)(this)).Zoom(inValue);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://localhost/imageservices/", ConfigurationName="ImageServiceReference.Service1Soap")]
    public interface Service1Soap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://localhost/imageservices/SendImage", ReplyAction="*")]
        ImageServiceReference.SendImageResponse SendImage(ImageServiceReference.SendImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://localhost/imageservices/GetImage", ReplyAction="*")]
        ImageServiceReference.GetImageResponse GetImage(ImageServiceReference.GetImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://localhost/imageservices/GetLocation", ReplyAction="*")]
        ImageServiceReference.GetLocationResponse GetLocation(ImageServiceReference.GetLocationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://localhost/imageservices/GetCamMove", ReplyAction="*")]
        ImageServiceReference.GetCamMoveResponse GetCamMove(ImageServiceReference.GetCamMoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://localhost/imageservices/Move", ReplyAction="*")]
        ImageServiceReference.MoveResponse Move(ImageServiceReference.MoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://localhost/imageservices/Zoom", ReplyAction="*")]
        ImageServiceReference.ZoomResponse Zoom(ImageServiceReference.ZoomRequest request);
    }
}
