using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using NovelGeneralCreatorNS;
using NovelGeneralFactoryNS;
using NovelImageObjectNS;
using NovelProtocolInterface;

namespace HostExample
{
    /// <summary>
    /// The host's part: loads the plug-in, shows its panel, hands it a phantom study and turns the
    /// data flow on. Place the ROIs, then press 计算 to compute.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // The plug-in finds its files relative to the working directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            INovelGeneralCreator creator = new DllMain().CreateGFCreator();
            NovelGeneralActivity.NovelGeneralActivity activity =
                (NovelGeneralActivity.NovelGeneralActivity)creator.CreateObject("NovelQCSPECTContrastQuantitativeActivity");

            Application app = new Application();
            activity.Init();
            Window window = new Window
            {
                Title = activity.ActivityName,
                Content = activity.ActivityDisplayWidget as UIElement,
                Width = 1280,
                Height = 860
            };

            // Step 0 reads the inputs in this order: projection, reconstructions, CT.
            activity.Inputers.Add(Input("UID10", Phantom.CreateProjection()));
            activity.Inputers.Add(Input("UID11", new List<NovelInstance> { Phantom.CreateReconstruction() }));
            activity.Inputers.Add(Input("UID12", Phantom.CreateCT()));
            window.Loaded += (sender, e) => activity.OnDataFlowTurnOn(activity.Inputers[1]);

            app.Run(window);
            activity.Uninit();
        }

        private static INovelActivityDataInputer Input(string uid, object body)
        {
            NovelActivityDataInputer inputer = new NovelActivityDataInputer { InterfaceUID = uid };
            inputer.DataSource.DataBody = body;
            return inputer;
        }
    }
}
