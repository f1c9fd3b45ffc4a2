/*
 * Keeps a room's reference cursors up to date in two stages. Check first moves every cursor that
 * follows the current loudspeaker onto a loudspeaker position, then starts a BackgroundWorker that
 * computes ratio values for each cursor from the room's rules-compliant area. When a run finishes
 * uncancelled with a matching cursor count, the completion handler writes the results back by
 * index and raises CheckCompleted. A Check that arrives while a run is busy cancels it and sets
 * mbCheckOnCompletion, so the completion handler starts a fresh run instead of applying results.
 * Abort clears that flag.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;

using EASE.Address.SB;

namespace EASE.Address.Objects {
  public class BackgroundWorkerReferenceCursor {
    private Room mRoom;
    private BackgroundWorker mBackgroundWorker;
    /// <summary>
    /// Set when a Check arrives during a busy run. The completion handler reads it, clears it and
    /// restarts the worker once.
    /// </summary>
    private bool mbCheckOnCompletion;

    public BackgroundWorkerReferenceCursor (Room room) {
      mRoom = room;
      mBackgroundWorker = new BackgroundWorker();
      mBackgroundWorker.WorkerReportsProgress = false;
      mBackgroundWorker.WorkerSupportsCancellation = true;
      mBackgroundWorker.DoWork += new DoWorkEventHandler(bw_DoWork);
      mBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
      mbCheckOnCompletion = false;
    }

    public void Check () {
      for (int t_idx = 0 ; t_idx < mRoom.ReferenceCursors.Count ; ++ t_idx) {
        ReferenceCursor rc = mRoom.ReferenceCursors[t_idx];
        if (rc.IsFollowingCurrent) {
          // A remembered loudspeaker is reused only while it is still in the room's list;
          // otherwise the nearest position is searched again.
          if ((null != rc._closestLoudspeaker) && mRoom.Loudspeakers.Contains (rc._closestLoudspeaker)) {
            rc.ResetToLoudspeaker (rc._closestLoudspeaker.XYConstraints(), mRoom.CursorResolution);
          } else {
            PointF[] t_points = mRoom.GetLoudspeakerXYPositionsList ();
            if (0 < t_points.Length) {
              float t_minDist = float.MaxValue;
              int   t_minLspk = -1;
              PointF t_pos    = rc.GetObjectLocation ();
              PointF t_np     = t_pos;
              // Squared distances keep the same order as distances, so no square roots are needed.
              // Because the test is strict, a tie keeps the first position: squared distances 4,
              // 1, 1 give index 1.
              for (int t_j = 0 ; t_j < t_points.Length ; ++ t_j) {
                float t_d = Geometry2DHelper.DistanceSquared (t_pos, t_points[t_j]);
                if (t_d < t_minDist) {
                  t_minDist = t_d;
                  t_np      = t_points[t_j];
                  t_minLspk = t_j;
                }
              }
              rc.ResetToLoudspeaker (t_np, mRoom.CursorResolution);
              // The found index is used directly into mRoom.Loudspeakers. A cursor whose drag
              // helper is marked is moved, but its remembered loudspeaker is not updated, so the
              // next Check searches again.
              if (!rc.DragHelper.IsMarked) {
                rc._closestLoudspeaker = mRoom.Loudspeakers[t_minLspk];
              }
            }
          }
        }
      }
    
      // Only one run can be active, and RunWorkerAsync throws while the worker is busy. A busy
      // worker is therefore asked to cancel, and the restart is left to bw_RunWorkerCompleted.
      if (mBackgroundWorker.IsBusy) {
        if (!mBackgroundWorker.CancellationPending) {
          mBackgroundWorker.CancelAsync ();
        }
        mbCheckOnCompletion = true;
      } else {
        mBackgroundWorker.RunWorkerAsync ();
      }
    }

    public void Abort () {
      if (mBackgroundWorker.IsBusy) {
        if (!mBackgroundWorker.CancellationPending) {
          mBackgroundWorker.CancelAsync ();
        }
      }
      // Clearing the flag stops the completion handler from restarting. A run that was cancelled
      // in time therefore ends with nothing applied and no CheckCompleted.
      mbCheckOnCompletion = false;
    }

    private void bw_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e) {
      // A check asked for while busy runs once more, also when the run had passed its last
      // cancellation check: its results come from the old positions.
      if (e.Cancelled || mbCheckOnCompletion) {
        if (mbCheckOnCompletion) {
          mbCheckOnCompletion = false;
          mBackgroundWorker.RunWorkerAsync ();
        }
        return;
      }

      // A failed run applies nothing and hands its error on with CheckCompleted.
      List<double[]> t_results = e.Error == null ? e.Result as List<double[]> : null;
      if (null != t_results) {
        // Results are matched to cursors by index, so they are applied only if the cursor count is
        // unchanged since the run started; otherwise the run is repeated against the current list.
        if (mRoom.ReferenceCursors.Count == t_results.Count) {
          for (int t_idx = 0 ; t_idx < mRoom.ReferenceCursors.Count ; ++ t_idx) {
            mRoom.ReferenceCursors[t_idx].RatioValues = t_results[t_idx];
          }
        } else {
          mBackgroundWorker.RunWorkerAsync ();
          return;
        }
      }

      if (null != CheckCompleted) {
        CheckCompleted (this, new AsyncCompletedEventArgs (e.Error, false, null));
      }
    }

    private void bw_DoWork(object sender, DoWorkEventArgs e) {
      try {
        List<double[]> t_results = new List<double[]>();
        // Computed once per run. When a run finishes, the list holds one entry per cursor: ratio
        // values for a cursor inside this area, and null for one outside it.
        PointF[] t_validPoints   = mRoom.GetRulesCompliantXYPositionsList ();

        for (int t_idx = 0 ; t_idx < mRoom.ReferenceCursors.Count ; ++ t_idx) {
          // Cancellation is polled once per cursor, so a cancelled run stops before the next
          // cursor's calculation, not during it.
          if (mBackgroundWorker.CancellationPending) {
            e.Cancel = true;
            return;
          } else {
            ReferenceCursor rc = mRoom.ReferenceCursors[t_idx];
            if (Geometry2DHelper.Contains (rc.GetObjectLocation(), t_validPoints)) {
              t_results.Add (mRoom.CalculateRatioValuesAt (rc.X, rc.Y, EASEAddress.BackgroundNoise));
            } else {
              t_results.Add (null);
            }
          }
        }
        e.Result = t_results;
      } catch {
        // The error reaches bw_RunWorkerCompleted as e.Error; the run is not repeated for it.
        throw;
      }
    }

    public event System.EventHandler CheckCompleted;
  }
}
