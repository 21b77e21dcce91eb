using System.Collections.Generic;

namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    /// <summary>
    /// SPECT重建图像对比度和定量精度计算结果
    /// </summary>
    public class SPECTContrastQuantitativeResults
    {
        /// <summary>
        /// 对比度和定量结果
        /// </summary>
        public SPECTContrastQuantitativeResultsParam contrastQuantitativeResults = new SPECTContrastQuantitativeResultsParam();
        /// <summary>
        /// 对比度和定量结果（多光子）
        /// </summary>
        public SPECTContrastQuantitativeResultsParam_MPH contrastQuantitativeResults_MPH =
            new SPECTContrastQuantitativeResultsParam_MPH();
    }

    /// <summary>
    /// 对比度和定量结果
    /// </summary>
    public class SPECTContrastQuantitativeResultsParam
    {
        /// <summary>
        /// 对比度结果（普通）
        /// </summary>
        public SPECTContrastResults contrastResults = new SPECTContrastResults();

        /// <summary>
        /// 定量结果（普通）
        /// </summary>
        public SPECTQuantitativeResults quantitativeResults = new SPECTQuantitativeResults();

        /// <summary>
        /// Holds the contrast and quantitative results for standard systems. Each parse fills only
        /// the half that matches the algorithm that was run.
        /// </summary>
        public SPECTContrastQuantitativeResultsParam()
        { }
    }

    /// <summary>
    /// 对比度和定量结果(多光子)
    /// </summary>
    public class SPECTContrastQuantitativeResultsParam_MPH
    {
        /// <summary>
        /// 对比度结果（MPH）
        /// </summary>
        public SPECTContrastResults_MPH contrastResults_MPH = new SPECTContrastResults_MPH();

        /// <summary>
        /// 定量结果（MPH）
        /// </summary>
        public SPECTQuantitativeResults_MPH quantitativeResults_MPH = new SPECTQuantitativeResults_MPH();

        /// <summary>
        /// Multi-pinhole counterpart, filled instead of the standard one when IsMPHIn is true.
        /// </summary>
        public SPECTContrastQuantitativeResultsParam_MPH()
        { }
    }

    /// <summary>
    /// 对比度结果（普通）
    /// </summary>
    public class SPECTContrastResults
    {
        /// <summary>
        /// 热球对比度 13mm
        /// </summary>
        public float fHotSphereContrast13 = 0.0f;
        /// <summary>
        /// 热球对比度 17mm
        /// </summary>
        public float fHotSphereContrast17 = 0.0f;
        /// <summary>
        /// 热球对比度 22mm
        /// </summary>
        public float fHotSphereContrast22 = 0.0f;
        /// <summary>
        /// 热球对比度 28mm
        /// </summary>
        public float fHotSphereContrast28 = 0.0f;
        /// <summary>
        /// 冷球对比度 28mm
        /// </summary>
        public float fColdSphereContrast28 = 0.0f;
        /// <summary>
        /// 冷球对比度 37mm
        /// </summary>
        public float fColdSphereContrast37 = 0.0f;
        /// <summary>
        /// 背景相对变化 13mm
        /// </summary>
        public float fRelativeBackgroundChange13 = 0.0f;
        /// <summary>
        /// 背景相对变化 17mm
        /// </summary>
        public float fRelativeBackgroundChange17 = 0.0f;
        /// <summary>
        /// 背景相对变化 22mm
        /// </summary>
        public float fRelativeBackgroundChange22 = 0.0f;
        /// <summary>
        /// 背景相对变化 28mm
        /// </summary>
        public float fRelativeBackgroundChange28 = 0.0f;
        /// <summary>
        /// 背景相对变化 37mm
        /// </summary>
        public float fRelativeBackgroundChange37 = 0.0f;
        /// <summary>
        /// 各层最小对比数组长度
        /// </summary>
        public float fLungArrayLength = 0.0f;
        /// <summary>
        /// 各层最小对比数组的值(nLungSlicesNum) 
        /// </summary>
        public List<float> listRelativeError = new List<float>();
    }

    /// <summary>
    /// 定量结果（普通）
    /// </summary>
    public class SPECTQuantitativeResults
    {
        /// <summary>
        /// 背景百分比偏差
        /// </summary>
        public float fGroundPercentDeviation = 0.0f;
        /// <summary>
        /// 13mm百分比偏差
        /// </summary>
        public float fPercentDeviation13mm = 0.0f;
        /// <summary>
        /// 17mm百分比偏差
        /// </summary>
        public float fPercentDeviation17mm = 0.0f;
        /// <summary>
        /// 22mm百分比偏差
        /// </summary>
        public float fPercentDeviation22mm = 0.0f;
        /// <summary>
        /// 28mm百分比偏差
        /// </summary>
        public float fPercentDeviation28mm = 0.0f;
        /// <summary>
        /// 背景均值浓度
        /// </summary>
        public float fMeanGroundConcentra = 0.0f;
        /// <summary>
        /// 13mm均值浓度
        /// </summary>
        public float fMean13mmConcentra = 0.0f;
        /// <summary>
        /// 17mm均值浓度
        /// </summary>
        public float fMean17mmConcentra = 0.0f;
        /// <summary>
        /// 22mm均值浓度
        /// </summary>
        public float fMean22mmConcentra = 0.0f;
        /// <summary>
        /// 28mm均值浓度
        /// </summary>
        public float fMean28mmConcentra = 0.0f;
    }

    /// <summary>
    /// 对比度结果（MPH）
    /// </summary>
    public class SPECTContrastResults_MPH
    {
        /// <summary>
        /// 热球对比度 10mm
        /// </summary>
        public float fHotSphereContrast10 = 0.0f;
        /// <summary>
        /// 热球对比度 15mm
        /// </summary>
        public float fHotSphereContrast15 = 0.0f;
        /// <summary>
        /// 热球对比度 24mm
        /// </summary>
        public float fHotSphereContrast24 = 0.0f;
        /// <summary>
        /// 冷球对比度 24mm
        /// </summary>
        public float fColdSphereContrast24 = 0.0f;
        /// <summary>
        /// 背景相对变化 10mm
        /// </summary>
        public float fRelativeBackgroundChange10 = 0.0f;
        /// <summary>
        /// 背景相对变化 15mm
        /// </summary>
        public float fRelativeBackgroundChange15 = 0.0f;
        /// <summary>
        /// 背景相对变化 24mm
        /// </summary>
        public float fRelativeBackgroundChange24 = 0.0f;
    }

    /// <summary>
    /// 定量结果（MPH）
    /// </summary>
    public class SPECTQuantitativeResults_MPH
    {
        /// <summary>
        /// 背景百分比偏差
        /// </summary>
        public float fGroundPercentDeviation = 0.0f;
        /// <summary>
        /// 10mm百分比偏差
        /// </summary>
        public float fPercentDeviation10mm = 0.0f;
        /// <summary>
        /// 15mm百分比偏差
        /// </summary>
        public float fPercentDeviation15mm = 0.0f;
        /// <summary>
        /// 24mm百分比偏差
        /// </summary>
        public float fPercentDeviation24mm = 0.0f;
        /// <summary>
        /// 背景均值浓度
        /// </summary>
        public float fMeanGroundConcentra = 0.0f;
        /// <summary>
        /// 10mm均值浓度
        /// </summary>
        public float fMean10mmConcentra = 0.0f;
        /// <summary>
        /// 15mm均值浓度
        /// </summary>
        public float fMean15mmConcentra = 0.0f;
        /// <summary>
        /// 24mm均值浓度
        /// </summary>
        public float fMean24mmConcentra = 0.0f;
    }
}
