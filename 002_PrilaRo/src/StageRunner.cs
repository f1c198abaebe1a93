/*
 * Runs five optimizers in turn on one shared group set. Before each stage, the set is cleared and
 * handed to that stage. After each stage, SaveState runs whenever ShouldRestore reports true.
 * Execute finishes with RestoreState.
 */
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[ComVisible(false)]
	public sealed class StageRunner : OptimizerBase
	{
		private void RunStage(OptimizerBase stage)
		{
			// Clearing means every stage starts from an empty group set instead of the previous
			// stage's groups.
			this.groupSet.Clear();
			stage.groupSet = this.groupSet;
			stage.Solve();
			if (this.groupSet.ShouldRestore())
			{
				this.groupSet.SaveState();
			}
		}

		private void RunStages()
		{
			this.RunStage(this.firstStage);
			this.RunStage(this.secondStage);
			this.RunStage(this.thirdStage);
			this.RunStage(this.fourthStage);
			this.RunStage(this.fifthStage);
		}

		protected override void Execute()
		{
			this.RunStages();
			this.groupSet.RestoreState();
		}

		/// <summary>
		/// The getters return the same instances that RunStages runs, so settings made on them
		/// affect Execute.
		/// </summary>
		public OptimizerBase GetFirstStage()
		{
			return this.firstStage;
		}

		public OptimizerBase GetSecondStage()
		{
			return this.secondStage;
		}

		public OptimizerBase GetThirdStage()
		{
			return this.thirdStage;
		}

		public OptimizerBase GetFourthStage()
		{
			return this.fourthStage;
		}

		public OptimizerBase GetFifthStage()
		{
			return this.fifthStage;
		}

		private OptimizerBase firstStage = new NextFitOptimizer();

		private OptimizerBase secondStage = new WorstFitOptimizer();

		private OptimizerBase thirdStage = new BestFitOptimizer();

		private OptimizerBase fourthStage = new SwapOptimizer();

		private OptimizerBase fifthStage = new PartPlacer();
	}
}
