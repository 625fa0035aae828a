/*
 * Converts the SDK's adjustment and tone-mapping structs to and from property-based mirror
 * structs, so the settings can be saved to and loaded from an XML file. On save, the caller fills
 * the object with setPostProcessingParams, setToneMappingParams and the two flags, then calls
 * WriteToFile. On load, ReadFromFile copies the file's values onto this instance, and
 * getPostProcessingParams and getToneMappingParams rebuild SDK structs from them. Any field added
 * to a mirror struct must be added to both of its copy methods, or it will never reach the file or
 * the SDK.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Core.Utils.LadyBug;

namespace Core.Convertors.LadybugConvertor
{
	/// <summary>
	/// This mirrors LadybugAdjustmentParameters using public properties so XmlSerializer can write
	/// it. Every field must also be copied in setPostProcessingParams and getPostProcessingParams.
	/// </summary>
	public struct TelvirenLadybugAdjustmentParameters
	{
		public bool doAdjustment { get; set; }
		public bool blackLevelAdjustmentType { get; set; }
		public float blackLevel { get; set; }
		/// <summary>
		/// Enum-typed properties are written to XML by member name, so renaming an enum member
		/// stops older files from loading that value.
		/// </summary>
		public LadybugGainAdjustmentType gainAdjustmentType { get; set; }
		public LadybugAutoExposureRoi gainRoi { get; set; }
		public bool considerGammaInGainAdjustment { get; set; }
		public float gainManualValue { get; set; }
		public float exposureTarget { get; set; }
		public float exposureCompensation { get; set; }
		public LadybugAdjustmentType whiteBalanceAdjustmentType { get; set; }
		public float gainRed_ManualValue { get; set; }
		public float gainBlue_ManualValue { get; set; }
		public bool gammaAdjustmentType { get; set; }
		public float gammaManualValue { get; set; }
		public LadybugSmearCorrectionType smearAlgo { get; set; }
		public bool noiseReduction { get; set; }
		public float saturation { get; set; }
		public LadybugAdjustmentType blackLevellingType { get; set; }
		public LadybugAdjustmentType whiteLevellingType { get; set; }
		public double blackPointManual { get; set; }
		public double whitePointManual { get; set; }
	}

	/// <summary>
	/// Mirrors the three tone-mapping fields, which are copied in setToneMappingParams and
	/// getToneMappingParams.
	/// </summary>
	public struct TelvirenLadybugToneMappingParams
	{
		public double dCompressionScale { get; set; }
		public double dLocalAreaSize { get; set; }
		public LadybugToneMappingMode toneMappingMode { get; set; }
	}

	/// <summary>
	/// XmlSerializer needs the public parameterless constructor and public read/write properties,
	/// not the Serializable attribute.
	/// </summary>
	[Serializable]
	public class TelvirenLadybugFullAdjustmentParameters
	{
		/// <summary>
		/// This struct-typed property's getter returns a copy, so a single field can't be changed
		/// through it; the whole value has to be replaced, as the set methods do.
		/// </summary>
		public TelvirenLadybugAdjustmentParameters postProcessingParams { get; set; }
		public TelvirenLadybugToneMappingParams toneMappingParams { get; set; }
		/// <summary>
		/// The two flags are plain bools that callers set directly; on a new instance both start
		/// false.
		/// </summary>
		public bool isSharpeningEnabled { get; set; }
		public bool isFalseColorRemovalEnabled { get; set; }

		/// <summary>
		/// Copies the 21 mirrored fields one by one into a new struct that replaces
		/// postProcessingParams as a whole.
		/// </summary>
		public void setPostProcessingParams(LadybugAdjustmentParameters parameters)
		{
			postProcessingParams = new TelvirenLadybugAdjustmentParameters
			{
				doAdjustment = parameters.doAdjustment,
				blackLevelAdjustmentType = parameters.blackLevelAdjustmentType,
				blackLevel = parameters.blackLevel,
				gainAdjustmentType = parameters.gainAdjustmentType,
				gainRoi = parameters.gainRoi,
				considerGammaInGainAdjustment = parameters.considerGammaInGainAdjustment,
				gainManualValue = parameters.gainManualValue,
				exposureTarget = parameters.exposureTarget,
				exposureCompensation = parameters.exposureCompensation,
				whiteBalanceAdjustmentType = parameters.whiteBalanceAdjustmentType,
				gainRed_ManualValue = parameters.gainRed_ManualValue,
				gainBlue_ManualValue = parameters.gainBlue_ManualValue,
				gammaAdjustmentType = parameters.gammaAdjustmentType,
				gammaManualValue = parameters.gammaManualValue,
				smearAlgo = parameters.smearAlgo,
				noiseReduction = parameters.noiseReduction,
				saturation = parameters.saturation,
				blackLevellingType = parameters.blackLevellingType,
				whiteLevellingType = parameters.whiteLevellingType,
				blackPointManual = parameters.blackPointManual,
				whitePointManual = parameters.whitePointManual
			};
		}

		/// <summary>
		/// The result starts from a new SDK struct rather than the context's current values, so
		/// only the fields copied below carry settings.
		/// </summary>
		public LadybugAdjustmentParameters getPostProcessingParams()
		{
			LadybugAdjustmentParameters parameters = new LadybugAdjustmentParameters();
			parameters.doAdjustment = postProcessingParams.doAdjustment;
			parameters.blackLevelAdjustmentType = postProcessingParams.blackLevelAdjustmentType;
			parameters.blackLevel = postProcessingParams.blackLevel;
			parameters.gainAdjustmentType = postProcessingParams.gainAdjustmentType;
			parameters.gainRoi = postProcessingParams.gainRoi;
			parameters.considerGammaInGainAdjustment = postProcessingParams.considerGammaInGainAdjustment;
			parameters.gainManualValue = postProcessingParams.gainManualValue;
			parameters.exposureTarget = postProcessingParams.exposureTarget;
			parameters.exposureCompensation = postProcessingParams.exposureCompensation;
			parameters.whiteBalanceAdjustmentType = postProcessingParams.whiteBalanceAdjustmentType;
			parameters.gainRed_ManualValue = postProcessingParams.gainRed_ManualValue;
			parameters.gainBlue_ManualValue = postProcessingParams.gainBlue_ManualValue;
			parameters.gammaAdjustmentType = postProcessingParams.gammaAdjustmentType;
			parameters.gammaManualValue = postProcessingParams.gammaManualValue;
			parameters.smearAlgo = postProcessingParams.smearAlgo;
			parameters.noiseReduction = postProcessingParams.noiseReduction;
			parameters.saturation = postProcessingParams.saturation;
			parameters.blackLevellingType = postProcessingParams.blackLevellingType;
			parameters.whiteLevellingType = postProcessingParams.whiteLevellingType;
			parameters.blackPointManual = postProcessingParams.blackPointManual;
			parameters.whitePointManual = postProcessingParams.whitePointManual;
			return parameters;
		}

		/// <summary>
		/// Replaces toneMappingParams with a new struct holding the three copied fields.
		/// </summary>
		public void setToneMappingParams(LadybugToneMappingParams parameters)
		{
			toneMappingParams = new TelvirenLadybugToneMappingParams
			{
				dCompressionScale = parameters.dCompressionScale,
				dLocalAreaSize = parameters.dLocalAreaSize,
				toneMappingMode = parameters.toneMappingMode
			};
		}

		/// <summary>
		/// Rebuilds an SDK tone-mapping struct from the mirror, for example to pass to
		/// SetToneMappingParams.
		/// </summary>
		public LadybugToneMappingParams getToneMappingParams()
		{
			LadybugToneMappingParams parameters = new LadybugToneMappingParams();
			parameters.dCompressionScale = toneMappingParams.dCompressionScale;
			parameters.dLocalAreaSize = toneMappingParams.dLocalAreaSize;
			parameters.toneMappingMode = toneMappingParams.toneMappingMode;
			return parameters;
		}

		/// <summary>
		/// All read errors are swallowed, so a missing or corrupt file leaves this object's current
		/// values unchanged.
		/// </summary>
		public void ReadFromFile(string fileName)
		{
			try
			{
				// Element names come from the public property names, so renaming a property makes
				// older files skip that element and leave the default value.
				XmlSerializer reader = new XmlSerializer(typeof(TelvirenLadybugFullAdjustmentParameters));
				// FileMode.Open throws when the file is missing, and the catch below swallows that
				// exception.
				FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				// When the root element is the wrong type, `as` yields null, and the next line
				// throws inside the try, so the error is swallowed.
				TelvirenLadybugFullAdjustmentParameters parameters = reader.Deserialize(stream) as TelvirenLadybugFullAdjustmentParameters;
				// Deserialization builds a separate object, so its four properties are copied onto
				// this instance one by one.
				postProcessingParams = parameters.postProcessingParams;
				toneMappingParams = parameters.toneMappingParams;
				isSharpeningEnabled = parameters.isSharpeningEnabled;
				isFalseColorRemovalEnabled = parameters.isFalseColorRemovalEnabled;
				// The stream is disposed only on success; if deserialization throws, it stays open
				// until it is finalized.
				stream.Dispose();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Errors are swallowed, so a failed write leaves no file and the next run seeds it again.
		/// </summary>
		public void WriteToFile(string fileName)
		{
			// The try also covers creating the serializer, so an XmlSerializer error for this type
			// is swallowed too.
			try
			{
				XmlSerializer writer = new XmlSerializer(typeof(TelvirenLadybugFullAdjustmentParameters));
				// FileMode.Create truncates an existing file before the new contents are written.
				FileStream stream = new FileStream(fileName, FileMode.Create);
				// Writes this object's four public properties, with each mirror struct's fields as
				// nested child elements.
				writer.Serialize(stream, this);
				stream.Dispose();
			}
			catch (Exception) {
			}
		}
	}
}
