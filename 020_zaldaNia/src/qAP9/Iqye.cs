using System.Collections.Generic;

namespace qAP9
{
    /// <summary>
    /// Stage that chains a list of stages.
    /// </summary>
    /// <remarks>
    /// Each stage uses the next stage of the list as its core layout; the last stage uses
    /// the core layout of this stage.
    /// </remarks>
    /// <seealso cref="qAP9.mqZr"/>
    public class Iqye : nAvr
    {
      private IList<object> stages;

      /// <summary>
      /// Initializes a new instance with an empty list of stages.
      /// </summary>
      public Iqye() : base(null)
      {
        stages = new Lqf3();
      }

      /// <summary>
      /// Initializes a new instance with the given outer and inner stage.
      /// </summary>
      /// <param name="outerStage">the first stage of the list</param>
      /// <param name="innerStage">the second stage of the list</param>
      public Iqye([NotNull] mqZr outerStage, [NotNull] mqZr innerStage) : this()
      {
        stages.Add(outerStage);
        stages.Add(innerStage);
      }

      /// <summary>
      /// Adds the specified stage to the list of stages used by this complex stage.
      /// </summary>
      /// <remarks>
      /// The specified stage is added to the beginning of the list of
      /// stages used by this complex stage.
      /// </remarks>
      /// <param name="stage">the stage to add</param>
      public virtual void wjiF([NotNull] mqZr stage)
      {
        stages.Insert(0, stage);
      }

      /// <summary>
      /// List of stages comprising this complex layout.
      /// </summary>
      /// <returns>
      /// the list of stages currently being used by this complex stage.
      /// </returns>
      [NotNull]
      public virtual IList<object> QjsQ
      {
        get
        {
          return stages;
        }
      }

      /// <summary>
      /// Adds the specified stage to the list of stages used by this complex stage.
      /// The specified stage is added to the end of the list of
      /// stages used by this complex stage.
      /// </summary>
      /// <param name="stage">the stage to add</param>
      public virtual void LjiT([NotNull] mqZr stage)
      {
        stages.Add(stage);
      }

      /// <summary>
      /// Chains all of its stages and applies the first one to the specified graph.
      /// </summary>
      /// <remarks>
      /// The stages are chained in the order established by their corresponding index
      /// values, where index values begin with zero.
      /// </remarks>
      /// <param name="graph">the graph to be layed out</param>
      public override void ApplyLayout([NotNull] LqyC graph)
      {
        int j = stages.Count - 1;
        for(int i = 0; i < j; i++)
        {
          getStage(i).fjMc = getStage(i + 1);
        }
        getStage(stages.Count - 1).fjMc = fjMc;
        getStage(0).ApplyLayout(graph);
      }

      /// <summary>
      /// Returns the stage at position <code>i</code> of this complex stage.
      /// </summary>
      /// <param name="i">the index of the stage which has to be returned.</param>
      /// <returns>The <seealso cref="qAP9.mqZr"/> located at position i.</returns>
      private mqZr getStage(int i)
      {
        return (mqZr)stages[i];
      }
    }
}
