/*
 * Defines the SOAP messages of an image service client: each operation has a request and a
 * response message contract, each holding one body object whose data members are the operation's
 * parameters or its result. Because the contracts are unwrapped, the body object itself becomes
 * the single element in the SOAP body, named by its MessageBodyMember attribute, for example
 * SendImage for a request and SendImageResponse for its reply. All elements and data types share
 * one namespace, which has to match the service's for the messages to be read.
 */
namespace Core.Utils.Broadcast.ImageServiceReference {

    /// <summary>
    /// SendImage passes a CamData object and gets an empty reply; compare GetImage, which passes a
    /// camera number and gets bytes back.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendImageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendImage", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.SendImageRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class SendImageRequestBody {
        
        /// <summary>
        /// EmitDefaultValue false drops the element when data is null, so the service then receives
        /// no camera data at all.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Core.Utils.Broadcast.ImageServiceReference.CamData data;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendImageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendImageResponse", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.SendImageResponseBody Body;
    }
    
    /// <summary>
    /// The SendImage reply carries no data, so success shows only as a reply arriving without a
    /// SOAP fault.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class SendImageResponseBody {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetImageRequest {
        
        /// <summary>
        /// GetImage asks by camera number only; the picture comes back in
        /// GetImageResponseBody.GetImageResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetImage", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.GetImageRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class GetImageRequestBody {
        
        /// <summary>
        /// With EmitDefaultValue false a CamID of 0 is left out of the message and reads back on
        /// the other side as the default 0; the same holds for every CamID below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public short CamID;
    }
    
    /// <summary>
    /// The reply element must be named GetImageResponse and hold a member GetImageResult for the
    /// reply to be read into this contract.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetImageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetImageResponse", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.GetImageResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class GetImageResponseBody {
        
        /// <summary>
        /// The image bytes travel base64-encoded in one element; a null array is omitted and reads
        /// back as null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetImageResult;
    }
    
    /// <summary>
    /// GetLocation and GetCamMove follow the same pattern as GetImage: a camera number goes in, and
    /// one result member named after the operation plus Result comes out.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetLocationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLocation", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.GetLocationRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class GetLocationRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public short CamID;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetLocationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLocationResponse", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.GetLocationResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class GetLocationResponseBody {
        
        /// <summary>
        /// LocationInfo declares no data members, so the location data in the reply is not read
        /// into this object.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Core.Utils.Broadcast.ImageServiceReference.LocationInfo GetLocationResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetCamMoveRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCamMove", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.GetCamMoveRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class GetCamMoveRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public short CamID;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetCamMoveResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCamMoveResponse", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.GetCamMoveResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class GetCamMoveResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Core.Utils.Broadcast.ImageServiceReference.MoveCamDirections GetCamMoveResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class MoveRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Move", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.MoveRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class MoveRequestBody {
        
        /// <summary>
        /// Order puts Direction before CamID inside the Move element; a null Direction is omitted
        /// from the message.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string Direction;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public short CamID;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class MoveResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MoveResponse", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.MoveResponseBody Body;
    }
    
    /// <summary>
    /// Like SendImage, Move replies with no data.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class MoveResponseBody {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ZoomRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Zoom", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.ZoomRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class ZoomRequestBody {
        
        /// <summary>
        /// As in MoveRequestBody, Direction comes first and CamID second, and a null Direction is
        /// left out.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string Direction;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public short CamID;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ZoomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZoomResponse", Namespace="http://localhost/imageservices/", Order=0)]
        public ImageServiceReference.ZoomResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class ZoomResponseBody {
    }
    
    /// <summary>
    /// CamData has no data members, so a SendImageRequestBody carries at most an empty data
    /// element.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class CamData {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public class LocationInfo {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://localhost/imageservices/")]
    public enum MoveCamDirections {
    }
}
