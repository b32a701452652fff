/*
 * Registers a construction report for a machine and reads back the report number. The request
 * carries the report's survey fields, machine settings, trouble checks and photo metadata.
 * BuildParameter flattens a ConstructionDetail into string fields and runs free-text numbers
 * through NumberFormat so they use a period as the decimal mark. RegisterService sets Path and
 * HttpContent and passes the fields to Execuse. OnParse returns reportNo as a boxed int on
 * success, or null with LastErrorCode set when the status is not OK or the reply cannot be read.
 */
using System;
using System.Collections.Generic;
using	System.Globalization;
using CyvoBex.Commons;
using CyvoBex.Models;

using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
	public class ConstructionRegisterService : ServiceBase
	{
		private const string CON_PATH_SERVICES_REGISTER = "constructionRegistor";
		/// <summary>
		/// This value is kept between calls. A reply without reportNo returns the number from an
		/// earlier parse on this instance, or 0 if there was none.
		/// </summary>
		private int reportNo;

		public override object OnParse(string jsonString)
		{
			try
			{
				JObject jsonResult = JObject.Parse(jsonString);
				int statusCode = jsonResult["statusCode"].Value<int>();
				if(statusCode != (int)ErrorCode.OK)
				{
					this.LastErrorCode = (ErrorCode)statusCode;
					return null;
				}

				if (jsonResult["reportNo"] != null)
				{
					// A reportNo that cannot be converted to int throws, and the reply is reported
					// as JSONInvalid.
					this.reportNo = jsonResult["reportNo"].Value<int>();
				}

				// The int is boxed into object, so callers must unbox it. null means failure, not
				// a missing number.
				return this.reportNo;
			}
			catch (Exception ex)
			{
				this.LastErrorCode = ErrorCode.JSONInvalid;
				Log.WriteError(ex.Message, ex);

				return null;
			}
		}

		/// <summary>
		/// Assumes param and its PavementTroubleList are not null. Fields that are empty, null or
		/// -1 are left out. Each Use flag is always sent as "1" or "0", and its value only when the
		/// flag is on. deviceLanguage comes from GlobalData here, not from an argument.
		/// </summary>
		public Dictionary<string, string> BuildParameter(ConstructionDetail param, int reportDelFlg = 0)
		{
			var parameters = new Dictionary<string, string>()
			{
				{ "userId", GlobalData.UserID },
				{ "deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString() },
				{ "reportDelFlg", reportDelFlg.ToString() }
			};

			// en-US output keeps a period as the decimal mark for every number sent below, so an
			// hour meter of 1234.5 goes out as "1234.5".
			var cultureinfo = new CultureInfo("en-US");
			// reportNo is sent only when the detail already has a ConstructionResultId; the
			// history list fills that field from reportNo.
			if (param.ConstructionResultId != null)
			{
				parameters.Add("reportNo", param.ConstructionResultId.ToString());
			}
			// serialNumber is added in every case, with no check.
			parameters.Add("serialNumber", param.SerialNumber.ToString());
			// hourMeter goes only with requests that carry no reportNo. When a
			// ConstructionResultId exists, hourMeter is not sent even if it is set.
			if (param.HourMeter != null && param.ConstructionResultId == null)
			{
				parameters.Add("hourMeter", param.HourMeter.GetValueOrDefault().ToString(cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ResearchUser))
			{
				parameters.Add("researcher", param.ResearchUser);
			}
			if (!string.IsNullOrEmpty(param.ResearchDateDisplay))
			{
				// The display string is sent as it is and is not reformatted with DATE_FORMAT.
				parameters.Add("researchDate", param.ResearchDateDisplay);
			}
			if (!string.IsNullOrEmpty(param.ResearchLocation))
			{
				parameters.Add("researchLocation", param.ResearchLocation);
			}
			if (!string.IsNullOrEmpty(param.WorkVolume))
			{
				parameters.Add("workVolume", NumberFormat(param.WorkVolume, cultureinfo));
			}
			// -1 counts as no selection and is skipped just like null. ManualThicknessScaleUnit
			// below follows the same rule.
			if (param.WorkVolumeUnit != null && param.WorkVolumeUnit != -1)
			{
				parameters.Add("workVolumeUnit", param.WorkVolumeUnit.ToString());
			}
			if (!string.IsNullOrEmpty(param.ReportCountry))
			{
				parameters.Add("reportCountry", param.ReportCountry);
			}
			if (!string.IsNullOrEmpty(param.MaterialType))
			{
				parameters.Add("materialType", param.MaterialType);
			}
			// With MaterialTemperatureUse false and MaterialTemperature "20", only
			// materialTemperatureUse=0 is sent and the temperature is dropped.
			if (param.MaterialTemperatureUse)
			{
				parameters.Add("materialTemperatureUse", "1");
				if (!string.IsNullOrEmpty(param.MaterialTemperature))
				{
					parameters.Add("materialTemperature", NumberFormat(param.MaterialTemperature, cultureinfo));
				}
			}
			else
			{
				parameters.Add("materialTemperatureUse", "0");
			}
			if (!string.IsNullOrEmpty(param.OutsideAirTemperature))
			{
				parameters.Add("outsideAirTemperature", NumberFormat(param.OutsideAirTemperature, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.PlateTemperature))
			{
				parameters.Add("plateTemperature", NumberFormat(param.PlateTemperature, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.WorkType))
			{
				parameters.Add("workType", param.WorkType);
			}
			if (!string.IsNullOrEmpty(param.SpotSituation))
			{
				parameters.Add("spotSituation", param.SpotSituation);
			}
			if (param.PavementDistanceUse)
			{
				parameters.Add("pavementDistanceUse", "1");
				if (!string.IsNullOrEmpty(param.PavementDistance))
				{
					parameters.Add("pavementDistance", NumberFormat(param.PavementDistance, cultureinfo));
				}
			}
			else
			{
				parameters.Add("pavementDistanceUse", "0");
			}
			if (!string.IsNullOrEmpty(param.PavementWidth))
			{
				parameters.Add("pavementWidth", NumberFormat(param.PavementWidth, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.PavementWidthTo))
			{
				parameters.Add("pavementWidthTo", NumberFormat(param.PavementWidthTo, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.PavementThicknessLevelingL))
			{
				parameters.Add("pavementThicknessLevelingL", NumberFormat(param.PavementThicknessLevelingL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.PavementThicknessLevelingC))
			{
				parameters.Add("pavementThicknessLevelingC", NumberFormat(param.PavementThicknessLevelingC, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.PavementThicknessLevelingR))
			{
				parameters.Add("pavementThicknessLevelingR", NumberFormat(param.PavementThicknessLevelingR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ConstructionSpeed))
			{
				parameters.Add("constructionSpeed", NumberFormat(param.ConstructionSpeed, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.LevelingCylinderScaleL))
			{
				parameters.Add("levelingCylinderScaleL", NumberFormat(param.LevelingCylinderScaleL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.LevelingCylinderScaleR))
			{
				parameters.Add("levelingCylinderScaleR", NumberFormat(param.LevelingCylinderScaleR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ManualThicknessScaleL))
			{
				parameters.Add("manualSixnessScaleL", NumberFormat(param.ManualThicknessScaleL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ManualThicknessScaleR))
			{
				parameters.Add("manualSixnessScaleR", NumberFormat(param.ManualThicknessScaleR, cultureinfo));
			}
			if (param.ManualThicknessScaleUnit != null && param.ManualThicknessScaleUnit != -1)
			{
				parameters.Add("manualSixnessScaleUnit", param.ManualThicknessScaleUnit.ToString());
			}
			if (!string.IsNullOrEmpty(param.StepAdjustmentScaleL))
			{
				parameters.Add("stepAdjustmentScaleL", NumberFormat(param.StepAdjustmentScaleL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.StepAdjustmentScaleR))
			{
				parameters.Add("stepAdjustmentScaleR", NumberFormat(param.StepAdjustmentScaleR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.Crown))
			{
				parameters.Add("crown", NumberFormat(param.Crown, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.SlopeCrownL))
			{
				parameters.Add("slopeCrownL", NumberFormat(param.SlopeCrownL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.SlopeCrownR))
			{
				parameters.Add("slopeCrownR", NumberFormat(param.SlopeCrownR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.StretchMoldBoardHeightL))
			{
				parameters.Add("stretchMoldBoardHeightL", NumberFormat(param.StretchMoldBoardHeightL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.StretchMoldBoardHeightR))
			{
				parameters.Add("stretchMoldBoardHeightR", NumberFormat(param.StretchMoldBoardHeightR, cultureinfo));
			}
			if (param.TampaRotationsUse)
			{
				parameters.Add("tampaRotationsUse", "1");
				if (!string.IsNullOrEmpty(param.TampaRotations))
				{
					parameters.Add("tampaRotations", NumberFormat(param.TampaRotations, cultureinfo));
				}
			}
			else
			{
				parameters.Add("tampaRotationsUse", "0");
			}
			// These select values are sent raw, not through NumberFormat, and the string "-1" is
			// skipped. ScrewHeight below follows the same rule.
			if (!string.IsNullOrEmpty(param.TampaAutoFunction) && !param.TampaAutoFunction.Equals("-1"))
			{
				parameters.Add("tampaAutoFunction", param.TampaAutoFunction);
			}
			if (!string.IsNullOrEmpty(param.VibratorRotations))
			{
				parameters.Add("vibratorRotations", NumberFormat(param.VibratorRotations, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ScrewHeight) && !param.ScrewHeight.Equals("-1"))
			{
				parameters.Add("screwHeight", param.ScrewHeight);
			}
			if (!string.IsNullOrEmpty(param.ScrewSpeedScaleL))
			{
				parameters.Add("screwSpeedScaleL", NumberFormat(param.ScrewSpeedScaleL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ScrewSpeedScaleR))
			{
				parameters.Add("screwSpeedScaleR", NumberFormat(param.ScrewSpeedScaleR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ConveyorSpeedScaleL))
			{
				parameters.Add("conveyorSpeedScaleL", NumberFormat(param.ConveyorSpeedScaleL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ConveyorSpeedScaleR))
			{
				parameters.Add("conveyorSpeedScaleR", NumberFormat(param.ConveyorSpeedScaleR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.ScrewFlowControlUse))
			{
				// ScrewFlowControlUse and AgcUse are passed on exactly as given, so any non-empty
				// value is sent.
				parameters.Add("screwFlowControlUse", param.ScrewFlowControlUse);
			}
			if (!string.IsNullOrEmpty(param.AgcUse))
			{
				parameters.Add("agcUse", param.AgcUse);
			}
			// A null AgcUse is treated like an empty one here, as in the check above.
			if (!"0".Equals(param.AgcUse) && !string.IsNullOrEmpty(param.AgcType) && !param.AgcType.Equals("-1"))
			{
				// With AgcUse "1" and AgcType "2", both keys are sent. With AgcUse "0", agcUse=0
				// is sent and agcType is dropped.
				parameters.Add("agcType", param.AgcType);
			}
			if (param.ExtensionScrewUse)
			{
				parameters.Add("extensionScrewUse", "1");
				if (!string.IsNullOrEmpty(param.ExtensionScrew))
				{
					// ExtensionScrew is sent raw and is not normalised by NumberFormat.
					parameters.Add("extensionScrew", param.ExtensionScrew);
				}
			}
			else
			{
				parameters.Add("extensionScrewUse", "0");
			}
			// Every trouble item is sent, checked or not, so ChoiceId 3 unchecked becomes
			// pavementTrouble3=0. Two items with the same ChoiceId make Dictionary.Add throw.
			foreach(PavementTrouble pavementTrouble in param.PavementTroubleList)
			{
				if (pavementTrouble.Checked)
				{
					parameters.Add("pavementTrouble"+pavementTrouble.ChoiceId, "1");
				}
				else
				{
					parameters.Add("pavementTrouble"+pavementTrouble.ChoiceId, "0");
				}
			}
			if (!string.IsNullOrEmpty(param.TonnageMixedMaterials))
			{
				parameters.Add("tonnageMixedMaterials", NumberFormat(param.TonnageMixedMaterials, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.CustomerEvaluation))
			{
				parameters.Add("customerEvaluation", param.CustomerEvaluation);
			}
			if (!string.IsNullOrEmpty(param.RearSlopeL))
			{
				parameters.Add("rearSlopeL", NumberFormat(param.RearSlopeL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.RearSlopeR))
			{
				parameters.Add("rearSlopeR", NumberFormat(param.RearSlopeR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.RearAttackShrinkL))
			{
				parameters.Add("rearAttackShrinkL", NumberFormat(param.RearAttackShrinkL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.RearAttackShrinkR))
			{
				parameters.Add("rearAttackShrinkR", NumberFormat(param.RearAttackShrinkR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.RearAttackMiddleL))
			{
				parameters.Add("rearAttackMiddleL", NumberFormat(param.RearAttackMiddleL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.RearAttackMiddleR))
			{
				parameters.Add("rearAttackMiddleR", NumberFormat(param.RearAttackMiddleR, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.RearAttackStretchL))
			{
				parameters.Add("rearAttackStretchL", NumberFormat(param.RearAttackStretchL, cultureinfo));
			}
			if (!string.IsNullOrEmpty(param.RearAttackStretchR))
			{
				parameters.Add("rearAttackStretchR", NumberFormat(param.RearAttackStretchR, cultureinfo));
			}
			// Only photo metadata goes into this dictionary. Image bytes and paths are used here
			// only to decide which photos to list.
			if (param.ReportPhotoList != null && param.ReportPhotoList.Count > 0)
			{
				var photoList = new JArray();
				foreach(ReportPhoto photo in param.ReportPhotoList)
				{
					// A photo with neither image bytes nor a path is skipped, so its photoNo is
					// missing from the list.
					if (photo.ImageByte != null || !string.IsNullOrEmpty(photo.SekoPhotoPath))
					{
						var photoData = new JObject
						{
							{ "photoNo", photo.PhotoNo },
							{ "imageEditFlg", photo.HasChanged ? "1" : "0" },
						};
						if (photo.PhotoDate.HasValue)
						{
							// Photo dates use DATE_FORMAT with the invariant culture, unlike
							// researchDate, which is sent as displayed.
							photoData.Add("photoDate", photo.PhotoDate.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
						}
						photoList.Add(photoData);
					}
				}
				// photoList is serialized to a single JSON string value. If every photo was
				// skipped, the key is left out.
				if (photoList.Count > 0)
				{
					parameters.Add("photoList", photoList.ToString());
				}
			}
			return parameters;
		}

		/// <summary>
		/// Reparses a number typed in the current culture and rewrites it in the given culture.
		/// With a current culture that uses a comma for decimals, "12,5" becomes "12.5". Text that
		/// does not parse, such as "abc", returns "", and callers still add the key with that empty
		/// value.
		/// </summary>
		private string NumberFormat(string Value, CultureInfo cultureinfo)
		{
			var number = "";
			var numValue = 0.0;
			if (Double.TryParse(Value, out numValue))
			{
				number = numValue.ToString(cultureinfo);
			}
			return number;
		}

		public void RegisterService(ServiceCallback callback, Dictionary<string, string> paramenters)
		{
			this.Path = CON_PATH_SERVICES_REGISTER;
			// The two list services do not set HttpContent; this one sets it to Application before
			// calling Execuse.
			this.HttpContent = ServiceBase.HttpContentTypes.Application;

			this.Execuse(paramenters, callback, true);
		}
	}
}
