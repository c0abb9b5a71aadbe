/*
 * Runs filter rendering of drawing objects on thread-pool threads, keeping jobs in a shared list
 * that is locked on every access. RenderObject copies an object's render bitmap, replaces any
 * earlier job for that object and queues RenderCallback. RenderCallback filters the copy and hands
 * the result to the object only if its job is still the current one in the pool at Program.ARP.
 * GetFinalRenderBitmap takes an object's finished jobs out of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Threading;

using FantasyMaps.DrawingClasses;

namespace FantasyMaps.Utility
{
    public class AsyncRenderingJob
    {
        public D_Generic dro;
        public Bitmap srcBitmap;
        public Bitmap finalBitmap;
    }

    public class AsyncRenderingPool
    {
        List<AsyncRenderingJob> m_lJobList = new List<AsyncRenderingJob>();

        /// <summary>
        /// Returns the first job in the list for this object, or null.
        /// </summary>
        public AsyncRenderingJob FindExitingJob( D_Generic dro )
        {
            lock (m_lJobList)
            {
                foreach( AsyncRenderingJob job in m_lJobList )
                {
                    if( job.dro==dro )
                    {
                        return job;
                    }
                }
            }

            return null;
        }

        public void RemoveJob(AsyncRenderingJob obj)
        {
            lock (m_lJobList)
            {
                if (m_lJobList.Contains(obj))
                {
                    m_lJobList.Remove(obj);
                }
            }
        }

        public Bitmap GetFinalRenderBitmap(D_Generic dro)
        {
            List<AsyncRenderingJob> lExtJobList = new List<AsyncRenderingJob>();

            lock (m_lJobList)
            {
                foreach (AsyncRenderingJob job in m_lJobList)
                {
                    // A job counts as finished once its finalBitmap is set; unfinished jobs stay
                    // in the list.
                    if (job.dro == dro && job.finalBitmap != null)
                    {
                        lExtJobList.Add(job);
                    }
                }

                /* Remove all finished jobs of this object */
                foreach (AsyncRenderingJob job in lExtJobList)
                {
                    m_lJobList.Remove(job);
                }
            }

            if (lExtJobList.Count > 0)
            {
                // When several finished jobs match, the earliest added is returned and the rest
                // are dropped.
                return lExtJobList[0].finalBitmap;
            }
            else
            {
                return null;
            }
        }

        public void RenderObject(D_Generic dro)
        {
            Bitmap srcBitmap = dro.GetRenderBitmap();
            if (srcBitmap == null) return;

            AsyncRenderingJob existingJob = FindExitingJob(dro);
            if( existingJob != null)
            {
                RemoveJob(existingJob);
            }

            /* Replace with new job */
            AsyncRenderingJob job = new AsyncRenderingJob();
            job.dro = dro;
            // The worker filters a copy, not the object's own bitmap.
            job.srcBitmap = new Bitmap(srcBitmap);
            job.finalBitmap = null;

            lock (m_lJobList)
            {
                m_lJobList.Add(job);
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(RenderCallback), job);
        }

        public static void RenderCallback(object obj)
        {
            if (obj == null) return;

            if( ! (obj is AsyncRenderingJob ) )
            {
                return;
            }

            AsyncRenderingJob job = (AsyncRenderingJob)obj;
                
            job.finalBitmap = job.dro.ApplyFiltersWorker(job.srcBitmap);
            // If RenderObject was called again in the meantime, this job has been replaced and its
            // result is not applied; otherwise the object receives a copy of the result.
            if (job.finalBitmap != null && Program.ARP.FindExitingJob(job.dro) == job)
            {
                job.dro.SetFinalRenderBitmap( new Bitmap(job.finalBitmap) );
            }
            
            /* Free bitmap memory of source bitmap */
            Program.ARP.RemoveJob(job);
            // The source copy is disposed unless the filter returned that same bitmap as its
            // result.
            if (job.srcBitmap != null && job.srcBitmap != job.finalBitmap)
            {
                job.srcBitmap.Dispose();
            }
        }
    }
}
