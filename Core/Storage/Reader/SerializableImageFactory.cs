/*
 * Turns decoded SDK images and video frames into Core serializable image types that carry a
 * grabber time stamp. The static constructor registers the AutoMapper maps. The message-based
 * conversions build a legacy SDK object, clone it into the matching Protobuf subclass through
 * CloneAs, then copy the message's first UTC time coordinate into GrabberStamp. The Ladybug path
 * also takes a stippled format from the first video codec. The generic path fills a missing camera
 * index from the digits in the device name. Two private converters build codec and stream objects
 * by hand instead of copying members.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AutoMapper;
using Core.Layers.Interfaces;
using Core.Storage.Reader.Types;
using Core.Utils.Types;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Data;

namespace Core.Storage.Reader {
    internal static class SerializableImageFactory {
        /// <summary>
        /// Captures the first run of digits anywhere in the device name, for example 12 from "Cam12
        /// x"; any later digits are ignored.
        /// </summary>
        private static Regex StreamIndexPattern = new Regex(@"(\d+)", RegexOptions.Compiled);

        /// <summary>
        /// Runs once before the class is first used, so every Mapper.Map call below depends on the
        /// maps registered here on AutoMapper's static Mapper.
        /// </summary>
        static SerializableImageFactory() {
            Mapper.Initialize(cfg => {
            cfg.CreateMap<Telviren.SDK.Data.Types.SerializebleStream, ProtobufSerializebleStream>();
            cfg.CreateMap<Telviren.SDK.Data.Types.SerializableLadybugImage, ProtobufSerializableLadybugImage>();
            cfg.CreateMap<Telviren.SDK.Data.Types.SerializebleImage, ProtobufSerializebleImage>();
            // Codec and IVideo go through the hand-written converters below; the other maps copy
            // members with matching names.
            cfg.CreateMap<Telviren.SDK.Data.Types.Codec, Core.Utils.Types.Codec>().ConvertUsing<CodecTypeConverter>();
            cfg.CreateMap<Telviren.SDK.Data.Types.Rational, Core.Utils.Types.Rational>();
            cfg.CreateMap<Telviren.SDK.Data.Types.LadybugDataFormat, Core.Utils.Types.LadybugDataFormat>();
            cfg.CreateMap<Telviren.SDK.Data.Types.SerializableLadybugImageBorder, Core.Utils.Types.SerializableLadybugImageBorder>();
            cfg.CreateMap<Telviren.SDK.Data.Types.SerializableLadybugImageInfo, Core.Utils.Types.SerializableLadybugImageInfo>();
            cfg.CreateMap<Telviren.SDK.Data.Types.LadybugResolution, Core.Utils.Types.LadybugResolution>();
            cfg.CreateMap<IVideo, Core.Utils.Types.SerializebleStream>().ConvertUsing<VideoTypeConverter>();
            });
        }

        /// <summary>
        /// Builds the legacy Ladybug image and clones it into the Protobuf subclass so it can hold
        /// a time stamp. It then applies the message's UTC time and the codec's stippled format.
        /// </summary>
        internal static Core.Utils.Types.SerializableLadybugImage ConvertToSerializableLadybugImage(IEncodedImage encodedImage, IMessage message) {
            var primitiveResult = Telviren.SDK.Data.FileFormat.Legacy.SerializableImageFactory.ConvertToSerializableLadybugImage(encodedImage);
            var result = CloneAs<Telviren.SDK.Data.Types.SerializableLadybugImage, ProtobufSerializableLadybugImage>(primitiveResult);
            AddProtobufDataToResult(message, result);
            var ladybugCodec = message.Data
                .OfType<IVideo>()
                .FirstOrDefault()
                .VideoCodec 
                    as ILadybugVideoCodec;
            // stippledFormat is overwritten only when the first video's codec is a Ladybug codec
            // whose format differs from STIPPLED_FORMAT; otherwise the value from the legacy
            // conversion stays.
            if (ladybugCodec != null && ladybugCodec.StippledFormat != LadybugStippledFormat.STIPPLED_FORMAT) {
                result.stippledFormat = (int)ladybugCodec.StippledFormat;
            }
            return result;
        }

        /// <summary>
        /// Goes through VideoTypeConverter, so the result is a stream built straight from the
        /// video, with no grabber time stamp set.
        /// </summary>
        internal static Core.Utils.Types.SerializebleImage ConvertToSerializableImage(IVideo source) {
            return Mapper.Map<IVideo, Core.Utils.Types.SerializebleStream>(source);
        }

        internal static Core.Utils.Types.SerializebleImage ConvertToSerializableImage(
            string device, 
            IEncodedImage encodedImage, 
            IMessage message
        ) {
            var primitiveResult = Telviren.SDK.Data.FileFormat.Legacy.SerializableImageFactory.ConvertToSerializableImage(encodedImage);
            //#bugfix @Hack: The device is sometimes provided as "PointGrey0 00000000-1111-1111-1111-000020740476"
            //See also TELVIREN-22.
            if (primitiveResult.cam <= 0) {
                // A camera index is taken from the device name only when the legacy conversion
                // left none above zero; if the name has no digits, cam keeps its value.
                var match = StreamIndexPattern.Match(device);
                if (match.Success) {
                    primitiveResult.cam = int.Parse(match.Groups[1].Value);
                }
            }

            Core.Utils.Types.SerializebleImage result;
            // A stream is cloned as ProtobufSerializebleStream so its stream members survive the
            // copy; any other image goes to ProtobufSerializebleImage.
            if (primitiveResult is Telviren.SDK.Data.Types.SerializebleStream) {
                result = CloneAs<Telviren.SDK.Data.Types.SerializebleStream, ProtobufSerializebleStream>(primitiveResult as Telviren.SDK.Data.Types.SerializebleStream);
            } else {
                result = CloneAs<Telviren.SDK.Data.Types.SerializebleImage, ProtobufSerializebleImage>(primitiveResult);
            }

            // Both clone targets implement IProtobufSerializebleImage, so this cast holds for
            // either branch.
            AddProtobufDataToResult(message, (IProtobufSerializebleImage)result);
            return result;
        }
        
        /// <summary>
        /// Uses only the first UTC time coordinate of the message; without one, GrabberStamp keeps
        /// the value it already has on the clone.
        /// </summary>
        private static void AddProtobufDataToResult(IMessage message, IProtobufSerializebleImage result) {
            var firstUtcCoordinate = message.Coordinates
                .OfType<Telviren.SDK.Interfaces.Messages.Coordinates.IUTCTimeCoordinate>()
                .FirstOrDefault();
            if (firstUtcCoordinate != null) {
                result.GrabberStamp = firstUtcCoordinate.UtcDateTime;
            }
        }

        /// <summary>
        /// The constraint limits clones to types with a GrabberStamp; the mapping itself needs a
        /// map registered in the static constructor.
        /// </summary>
        private static TDestination CloneAs<TSource, TDestination>(TSource source)
            where TDestination : IProtobufSerializebleImage, new()
        {
            return Mapper.Map<TSource, TDestination>(source);
        }

        private class VideoTypeConverter : ITypeConverter<IVideo, Core.Utils.Types.SerializebleStream>
        {
            /// <summary>
            /// Values IVideo does not supply, such as bit rate, tags, GOP size and IDCT algorithm,
            /// are set to -1 and extradata to null. Each frame is marked as a keyframe with pts 0,
            /// and the packet length is the length of the data array.
            /// </summary>
            public Core.Utils.Types.SerializebleStream Convert(IVideo source, Core.Utils.Types.SerializebleStream target, ResolutionContext context) {
                var destination = new Core.Utils.Types.SerializebleStream() {
                    codec = new Core.Utils.Types.Codec() {
                        codecID     = source.VideoCodec.Codec,
                        bitRate     = -1,
                        codecType   = Core.Utils.Types.CodecType.AVMEDIA_TYPE_VIDEO,
                        codecTag    = -1,
                        codedHeight = (int)source.VideoCodec.CodedHeight,
                        codedWidth  = (int)source.VideoCodec.CodedWidth,
                        pixelFormat = source.VideoCodec.PixelFormat,
                        extradata   = null,
                        gopSize     = -1,
                        height      = (int)source.VideoCodec.Height,
                        idctAlgo    = -1,
                        width       = (int)source.VideoCodec.Width,
                        streamCodecTag = -1,
                        rational    = new Core.Utils.Types.Rational() {
                            num = (int)source.TimeBase.Numerator,
                            den = (int)source.TimeBase.Denominator,
                        },
                    },
                    passthrough     = false,
                    pts             = 0,
                    dataPacketLength = (uint)source.Data.Length,
                    imageData       = source.Data,
                    keyframe        = true,
                };
                return destination;
            }
        }

        private class CodecTypeConverter : ITypeConverter<Telviren.SDK.Data.Types.Codec, Core.Utils.Types.Codec> {
            public Core.Utils.Types.Codec Convert(Telviren.SDK.Data.Types.Codec source, Core.Utils.Types.Codec target, ResolutionContext context) {
                // Copies each member one to one, except that empty extradata becomes null and the
                // rational is copied into a new Core Rational.
                var destination = new Core.Utils.Types.Codec() {
                    guid        = source.guid,
                    codecID     = source.codecID,
                    bitRate     = source.bitRate,
                    codecType   = source.codecType,
                    codecTag    = source.codecTag,
                    codedHeight = source.codedHeight,
                    codedWidth  = source.codedWidth,
                    pixelFormat = source.pixelFormat,
                    extradata   = 
                        source.extradata != null && source.extradata.Length > 0
                        ? source.extradata
                        : null,
                    gopSize     = source.gopSize,
                    height      = source.height,
                    idctAlgo    = source.idctAlgo,
                    width       = source.width,
                    streamCodecTag = source.streamCodecTag,
                    rational    = new Core.Utils.Types.Rational() {
                        num = source.rational.num,
                        den = source.rational.den,
                    },
                };
                return destination;
            }
        }
    }
}
