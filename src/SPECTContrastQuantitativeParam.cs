namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    /// <summary>
    /// SPECTContrastQuantitative输入参数
    /// </summary>
    public class SPECTContrastQuantitativeParam
    {
        /// <summary>
        /// 输入SPECT重建图像文件目录
        /// </summary>
        public string strInSPECTBinFilePath = "";
        /// <summary>
        /// 输入坐标txt文件目录
        /// </summary>
        public string strTxtCoordinatesPath = "";
        /// <summary>
        /// 输入重建图像偏移量
        /// </summary>
        public int nRawFrameDataOffset = 0;
        /// <summary>
        /// 输入图像X宽度
        /// </summary>
        public int nSPECTXDimSize = 0;
        /// <summary>
        /// 输入图像Y宽度
        /// </summary>
        public int nSPECTYDimSize = 0;
        /// <summary>
        /// 输入图像Z向张数
        /// </summary>
        public int nSPECTZSlices = 0;
        /// <summary>
        /// X像素间距
        /// </summary>
        public float fSPECTXPixelSize = 0.0f;
        /// <summary>
        /// Y像素间距
        /// </summary>
        public float fSPECTYPixelSize = 0.0f;
        /// <summary>
        /// Z像素间距
        /// </summary>
        public float fSPECTZPixelSize = 0.0f;
        /// <summary>
        /// 热源活性浓度
        /// </summary>
        public float fHotActiveConcentration = 0.0f;
        /// <summary>
        /// 背景活性浓度
        /// </summary>
        public float fBackgroundActiveConcentration = 0.0f;
        /// <summary>
        /// 设备厂商(是否为多光子图像)
        /// </summary>
        public int nIsMPHIn = 0;
        /// <summary>
        /// 算法选择（0：对比度  1：定量精度）
        /// </summary>
        public int nAlgorithmSelection = 0;
        /// <summary>
        /// 背景ROI数量
        /// </summary>
        public int nNumBGroundROI = 12;

        /// <summary>
        /// Field defaults describe a standard system with 12 background ROIs. PrepareParam
        /// overwrites every field before the file is written.
        /// </summary>
        public SPECTContrastQuantitativeParam()
        { }
    }
}
