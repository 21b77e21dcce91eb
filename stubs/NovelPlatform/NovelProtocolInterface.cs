// Stand-in for the host's data-flow protocol (NovelProtocolInterface): the inputers through which
// the host hands its image objects to an activity.
namespace NovelProtocolInterface
{
    /// <summary>
    /// Data that an inputer carries.
    /// </summary>
    public class NovelActivityDataSource
    {
        /// <summary>
        /// The image object: a NovelInstance, a list of them or a NovelSeries.
        /// </summary>
        public object DataBody { get; set; }
    }

    /// <summary>
    /// One input of an activity.
    /// </summary>
    public interface INovelActivityDataInputer
    {
        string InterfaceUID { get; }

        NovelActivityDataSource DataSource { get; }
    }

    /// <summary>
    /// The plain inputer that the host fills.
    /// </summary>
    public class NovelActivityDataInputer : INovelActivityDataInputer
    {
        public string InterfaceUID { get; set; } = "";

        public NovelActivityDataSource DataSource { get; set; } = new NovelActivityDataSource();
    }
}
