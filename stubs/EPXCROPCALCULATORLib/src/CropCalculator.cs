// Stand-in for the EPXCROPCALCULATORLib COM library: the default crop of an image for an output.
namespace EPXCROPCALCULATORLib
{
    public interface IEpxCropCalculator5
    {
        void CalculateDefaultCrop5(double inputWidth, double inputHeight, double outputWidth, double outputHeight,
            int crop, bool rotate, ref double x, ref double y, ref double width, ref double height);
    }

    public class EpxCropCalculatorClass : IEpxCropCalculator5
    {
        /// <summary>
        /// The largest centred region of the input with the output's aspect ratio; with rotate, the
        /// output is turned to the input's orientation first.
        /// </summary>
        public void CalculateDefaultCrop5(double inputWidth, double inputHeight, double outputWidth, double outputHeight,
            int crop, bool rotate, ref double x, ref double y, ref double width, ref double height)
        {
            if (rotate && (inputWidth > inputHeight) != (outputWidth > outputHeight))
            {
                double turned = outputWidth;
                outputWidth = outputHeight;
                outputHeight = turned;
            }
            double aspect = outputWidth / outputHeight;
            width = inputWidth;
            height = inputWidth / aspect;
            if (height > inputHeight)
            {
                height = inputHeight;
                width = inputHeight * aspect;
            }
            x = (inputWidth - width) / 2;
            y = (inputHeight - height) / 2;
        }
    }
}
