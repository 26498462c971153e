using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// A player's path: sections of constant acceleration, each taking over at its time t from a
    /// position and velocity. Time 0 is the start of the current engine state. The run ends at
    /// stop; after stop the player holds the end position.
    /// </summary>
    public class cRun
    {
        public class cSection
        {
            public float t;
            public v3d pos;
            public v3d vel;
            public v3d acc;

            public cSection(float t, v3d pos, v3d vel, v3d acc)
            {
                this.t = t;
                this.pos = copy(pos);
                this.vel = copy(vel);
                this.acc = copy(acc);
            }

            public cSection(cSection s, float shift)
                : this(s.t + shift, s.pos, s.vel, s.acc)
            {
            }

            // A section whose acceleration opposes its velocity slows to a halt and then holds,
            // it never turns back. Returns the time after which it holds (or infinity).
            public float haltTime()
            {
                float av = acc.vx * vel.vx + acc.vy * vel.vy + acc.vz * vel.vz;
                if (av >= 0)
                {
                    return float.PositiveInfinity;
                }
                float aa = acc.vx * acc.vx + acc.vy * acc.vy + acc.vz * acc.vz;
                return -av / aa;
            }

            public v3d positionAt(float dt)
            {
                if (dt < 0)
                {
                    dt = 0;
                }
                dt = Mathf.Min(dt, haltTime());
                float h = 0.5f * dt * dt;
                return new v3d(pos.vx + vel.vx * dt + acc.vx * h,
                    pos.vy + vel.vy * dt + acc.vy * h,
                    pos.vz + vel.vz * dt + acc.vz * h);
            }

            public v3d velocityAt(float dt)
            {
                if (dt < 0)
                {
                    dt = 0;
                }
                if (dt >= haltTime())
                {
                    return new v3d(0, 0, 0);
                }
                return new v3d(vel.vx + acc.vx * dt, vel.vy + acc.vy * dt, vel.vz + acc.vz * dt);
            }

            public bool isFinite()
            {
                return finite(t) && finite(pos) && finite(vel) && finite(acc);
            }
        }

        public List<cSection> sections = new List<cSection>();
        public float stop;

        /// <summary>
        /// Starts at pos with velocity vel (and acceleration acc, none when null) and lasts until
        /// stop. With zero velocity it is a wait at pos.
        /// </summary>
        public cRun(v3d pos, v3d vel, float stop, v3d acc = null)
        {
            sections.Add(new cSection(0f, pos, vel, acc));
            this.stop = Mathf.Max(0f, stop);
        }

        private cRun()
        {
        }

        /// <summary>Where the run is at time t (a new vector); the end position from stop on.</summary>
        public v3d position(float t)
        {
            if (t > stop)
            {
                t = stop;
            }
            cSection s = sections[sectionAt(t)];
            return s.positionAt(t - s.t);
        }

        /// <summary>The velocity at time t (a new vector); zero from stop on.</summary>
        public v3d velocity(float t)
        {
            if (t >= stop)
            {
                return new v3d(0, 0, 0);
            }
            return velocityAt(t);
        }

        // The velocity of the motion itself, also at stop (a run cut short ends moving).
        public v3d velocityAt(float t)
        {
            cSection s = sections[sectionAt(t)];
            return s.velocityAt(t - s.t);
        }

        // Index of the last section that has begun by t (the first one before any has).
        private int sectionAt(float t)
        {
            int idx = 0;
            for (int i = 1; i < sections.Count; i++)
            {
                if (sections[i].t <= t)
                {
                    idx = i;
                }
                else
                {
                    break;
                }
            }
            return idx;
        }

        // Adds a section and drops the ones it replaces (those starting at or after t).
        public void push(float t, v3d pos, v3d vel, v3d acc)
        {
            for (int i = sections.Count - 1; i >= 0; i--)
            {
                if (sections[i].t >= t)
                {
                    sections.RemoveAt(i);
                }
            }
            sections.Add(new cSection(t, pos, vel, acc));
        }

        // From time t on, stand still where the run is at t.
        private void holdFrom(float t)
        {
            v3d v = velocityAt(t);
            if (v3d.lengthSquared(v) > 0)
            {
                v3d p = position(Mathf.Min(t, stop));
                push(t, p, null, null);
            }
        }

        private cRun copyRun(float shift)
        {
            cRun r = new cRun();
            foreach (cSection s in sections)
            {
                r.sections.Add(new cSection(s, shift));
            }
            r.stop = stop + shift;
            return r;
        }

        /// <summary>
        /// Stretches the run in time by f (f 2 takes twice as long over the same path).
        /// </summary>
        public static void scale(cRun run, float f)
        {
            if (run == null || !(f > 0) || float.IsInfinity(f))
            {
                return;
            }
            float f2 = f * f;
            foreach (cSection s in run.sections)
            {
                s.t *= f;
                s.vel = new v3d(s.vel.vx / f, s.vel.vy / f, s.vel.vz / f);
                s.acc = new v3d(s.acc.vx / f2, s.acc.vy / f2, s.acc.vz / f2);
            }
            run.stop *= f;
        }

        /// <summary>
        /// One run made of the given runs one after the other: each starts when the previous one
        /// stops. Null entries are skipped; the inputs are left unchanged.
        /// </summary>
        public static cRun combine(List<cRun> runs)
        {
            cRun res = null;
            foreach (cRun r in runs)
            {
                if (r == null)
                {
                    continue;
                }
                if (res == null)
                {
                    res = r.copyRun(0f);
                    continue;
                }
                float offset = res.stop;
                foreach (cSection s in r.sections)
                {
                    res.push(Mathf.Max(s.t, 0f) + offset, s.pos, s.vel, s.acc);
                }
                res.stop = offset + r.stop;
            }
            if (res == null)
            {
                res = new cRun(new v3d(0, 0, 0), null, 0f);
            }
            return res;
        }

        /// <summary>
        /// A run still moving at its end carries on and slows down at decel to a halt.
        /// </summary>
        public static void stopAtEnd(cRun run, float decel)
        {
            if (run == null)
            {
                return;
            }
            v3d v = run.velocityAt(run.stop);
            float speed = v3d.length(v);
            if (speed < 0.0001f)
            {
                return;
            }
            if (!(decel > 0))
            {
                decel = cMovement.DEFAULT_ACCEL;
            }
            float t0 = run.stop;
            v3d p = run.position(t0);
            float k = -decel / speed;
            run.push(t0, p, v, new v3d(v.vx * k, v.vy * k, v.vz * k));
            float tStop = speed / decel;
            v3d end = run.sections[run.sections.Count - 1].positionAt(tStop);
            run.stop = t0 + tStop;
            run.push(run.stop, end, null, null);
        }

        /// <summary>
        /// As stopAtEnd: a run that ends moving is brought to a halt at decel.
        /// </summary>
        public static void slowToStop(cRun run, float decel)
        {
            stopAtEnd(run, decel);
        }

        /// <summary>
        /// From time t the run takes a new section at pos with velocity vel (later sections are
        /// replaced). The run lasts at least until t.
        /// </summary>
        public static void addSection(cRun run, float t, v3d pos, v3d vel)
        {
            if (run == null)
            {
                return;
            }
            if (t < 0)
            {
                t = 0;
            }
            if (t > run.stop)
            {
                run.holdFrom(run.stop);
            }
            run.push(t, pos, vel, null);
            run.stop = Mathf.Max(run.stop, t);
        }

        /// <summary>
        /// A run from pos with velocity vel that slows at decel to a halt.
        /// </summary>
        public static cRun runToStop(v3d pos, v3d vel, float decel)
        {
            cRun run = new cRun(pos, vel, 0f);
            stopAtEnd(run, decel);
            return run;
        }

        /// <summary>
        /// Ends the run at time t. A run cut short ends moving (stopAtEnd or cMovement.append
        /// carry on from there); a run shorter than t waits at its end until t.
        /// </summary>
        public static void chopEnd(cRun run, float t)
        {
            if (run == null || float.IsNaN(t))
            {
                return;
            }
            if (t < 0)
            {
                t = 0;
            }
            if (t >= run.stop)
            {
                run.holdFrom(run.stop);
                run.stop = t;
                return;
            }
            for (int i = run.sections.Count - 1; i > 0; i--)
            {
                if (run.sections[i].t > t)
                {
                    run.sections.RemoveAt(i);
                }
            }
            run.stop = t;
        }

        /// <summary>
        /// The same path seen from time t on: time 0 of the result is the old time t.
        /// </summary>
        public static cRun rebase(cRun run, float t)
        {
            if (run == null)
            {
                return null;
            }
            if (!(t > 0))
            {
                return run.copyRun(0f);
            }
            if (t >= run.stop)
            {
                return new cRun(run.position(run.stop), null, 0f);
            }
            int idx = run.sectionAt(t);
            cSection cur = run.sections[idx];
            float dt = t - cur.t;
            v3d acc = dt >= cur.haltTime() ? null : cur.acc;
            cRun res = new cRun(cur.positionAt(dt), cur.velocityAt(dt), run.stop - t, acc);
            for (int i = idx + 1; i < run.sections.Count; i++)
            {
                res.sections.Add(new cSection(run.sections[i], -t));
            }
            return res;
        }

        /// <summary>
        /// Repairs a run holding NaN or infinite values: the bad sections and those after them go,
        /// and the run ends where the good part leaves it. Returns true if something was wrong.
        /// </summary>
        public static bool checkNaN(cRun run)
        {
            if (run == null)
            {
                return false;
            }
            bool bad = false;
            for (int i = 0; i < run.sections.Count; i++)
            {
                if (!run.sections[i].isFinite())
                {
                    run.sections.RemoveRange(i, run.sections.Count - i);
                    bad = true;
                    break;
                }
            }
            if (run.sections.Count == 0)
            {
                run.sections.Add(new cSection(0f, null, null, null));
                run.stop = 0f;
                return true;
            }
            float last = run.sections[run.sections.Count - 1].t;
            if (bad || !finite(run.stop))
            {
                bad = true;
                if (!finite(run.stop) || run.stop > last)
                {
                    run.holdFrom(last);
                    run.stop = last;
                }
            }
            return bad;
        }

        private static v3d copy(v3d v)
        {
            return v == null ? new v3d(0, 0, 0) : new v3d(v.vx, v.vy, v.vz);
        }

        private static bool finite(float f)
        {
            return !float.IsNaN(f) && !float.IsInfinity(f);
        }

        private static bool finite(v3d v)
        {
            return finite(v.vx) && finite(v.vy) && finite(v.vz);
        }
    }
}
