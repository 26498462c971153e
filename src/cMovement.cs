using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Player movement: speeds, and runs built with plain kinematics (accelerate to a top speed,
    /// travel, decelerate to a halt at the destination).
    /// </summary>
    public class cMovement
    {
        public const float DEFAULT_ACCEL = 3f;
        public const float MIN_SPEED = 1f;

        public float walkSpeed = 1.5f;
        public float jogSpeed = 4f;
        public float sprintSpeed = 7f;
        public float[] walkRange = { 1.2f, 1.8f };
        public float[] jogRange = { 3.5f, 4.5f };
        public float[] sprintRange = { 6.5f, 7.5f };

        public cSoccerEngine soccerEngine;

        public cMovement(cSoccerEngine soccerEngine)
        {
            this.soccerEngine = soccerEngine;
        }

        /// <summary>A random speed of the kind: "walk", "jog" or "sprint".</summary>
        public float randSpeed(string type)
        {
            float[] range;
            if (type == "walk")
            {
                range = walkRange;
            }
            else if (type == "jog")
            {
                range = jogRange;
            }
            else if (type == "sprint")
            {
                range = sprintRange;
            }
            else
            {
                throw new ArgumentException("unknown speed type " + type);
            }
            return soccerEngine.rand.minMax(range[0], range[1]);
        }

        /// <summary>
        /// A substitute's walk between the team's bench and its entrance to the pitch: towards
        /// the pitch when enter, back to the bench otherwise.
        /// </summary>
        public cRun subApproachPitch(int goalDirection, bool enter)
        {
            int idx = cGameutil.convertGoalDir(goalDirection, 0, 1);
            v3d entrance = soccerEngine.places.subEntrance[idx];
            v3d bench = soccerEngine.places.bench[idx];
            if (enter)
            {
                return createRunFromTo(bench, entrance, randSpeed("jog"));
            }
            return createRunFromTo(entrance, bench, randSpeed("walk"));
        }

        /// <summary>
        /// A run between pos and the named place ("subEntrance" of the team, or "tunnel"): from the
        /// place to pos when enter, from pos to the place otherwise.
        /// </summary>
        public cRun leaveOrEnterPitch(v3d pos, string place, int goalDirection, float speed, bool enter)
        {
            v3d placePos;
            if (place == "subEntrance")
            {
                placePos = soccerEngine.places.subEntrance[cGameutil.convertGoalDir(goalDirection, 0, 1)];
            }
            else if (place == "tunnel")
            {
                placePos = soccerEngine.places.tunnel;
            }
            else
            {
                throw new ArgumentException("unknown place " + place);
            }
            if (enter)
            {
                return createRunFromTo(placePos, pos, speed);
            }
            return createRunFromTo(pos, placePos, speed);
        }

        /// <summary>A wait at pos for dur seconds.</summary>
        public static cRun standStill(v3d pos, float dur)
        {
            return new cRun(pos, null, dur);
        }

        /// <summary>A run from rest at a to rest at b with top speed speed.</summary>
        public static cRun createRunFromTo(v3d a, v3d b, float speed)
        {
            cRun run = new cRun(a, null, 0f);
            planTo(run, b, speed, DEFAULT_ACCEL);
            return run;
        }

        /// <summary>
        /// A run that trails leader: it starts at followStartPos, waits lag seconds, then copies
        /// the leader's moves, keeping its starting offset from the leader.
        /// </summary>
        public static cRun createFollowingRun(cRun leader, Dictionary<string, object> options)
        {
            v3d startPos = options.ContainsKey("followStartPos") ? (v3d)options["followStartPos"] : null;
            float lag = options.ContainsKey("lag") ? Convert.ToSingle(options["lag"]) : 0f;
            if (lag < 0)
            {
                lag = 0;
            }
            if (leader == null)
            {
                return new cRun(startPos, null, lag);
            }
            v3d lead0 = leader.position(0);
            if (startPos == null)
            {
                startPos = lead0;
            }
            float ox = startPos.vx - lead0.vx;
            float oy = startPos.vy - lead0.vy;
            float oz = startPos.vz - lead0.vz;
            cRun run = new cRun(startPos, null, lag);
            foreach (cRun.cSection s in leader.sections)
            {
                v3d p = new v3d(s.pos.vx + ox, s.pos.vy + oy, s.pos.vz + oz);
                run.push(Mathf.Max(s.t, 0f) + lag, p, s.vel, s.acc);
            }
            run.stop = leader.stop + lag;
            return run;
        }

        /// <summary>
        /// Extends the player's run (made from where the player is when it has none) with a run
        /// to dest at top speed speed (no faster than the player can), accelerating and braking
        /// at accel (the player's own when 0). Returns the run, which is player.run.
        /// </summary>
        public static cRun append(cPlayer player, v3d dest, float speed, float accel = 0f)
        {
            cRun run = player.run;
            if (run == null)
            {
                run = new cRun(player.getPosition(0), player.getVelocity(0), 0f);
                player.run = run;
            }
            float maxSpeed = player.maxSpeed();
            if (maxSpeed > 0 && speed > maxSpeed)
            {
                speed = maxSpeed;
            }
            if (!(accel > 0))
            {
                accel = player.maxAccel();
            }
            if (!(accel > 0))
            {
                accel = DEFAULT_ACCEL;
            }
            planTo(run, dest, speed, accel);
            return run;
        }

        // Adds to run, from where it stops, a straight run to dest that ends at rest there. The
        // velocity along the way is kept (across it is dropped); speed 0 keeps the current speed.
        private static void planTo(cRun run, v3d dest, float speed, float accel)
        {
            float t = run.stop;
            v3d p0 = run.position(t);
            v3d v0 = run.velocityAt(t);
            float dx = dest.vx - p0.vx;
            float dy = dest.vy - p0.vy;
            float dz = dest.vz - p0.vz;
            float d = Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
            if (d < 0.001f || float.IsNaN(d))
            {
                run.push(t, dest, null, null);
                return;
            }
            dx /= d;
            dy /= d;
            dz /= d;
            float u = Mathf.Max(0f, v0.vx * dx + v0.vy * dy + v0.vz * dz);
            float vmax = speed;
            if (!(vmax > 0))
            {
                vmax = Mathf.Max(u, MIN_SPEED);
            }
            float a = accel;

            // phases as {duration, acceleration}, starting at speed u
            List<float[]> phases = new List<float[]>();
            float dStopFromU = u * u / (2 * a);
            if (dStopFromU >= d)
            {
                // too close to stop at the usual rate: brake harder
                phases.Add(new float[] { 2 * d / u, -u * u / (2 * d) });
            }
            else if (u > vmax)
            {
                float dShed = (u * u - vmax * vmax) / (2 * a);
                float dStop = vmax * vmax / (2 * a);
                if (dShed + dStop <= d)
                {
                    phases.Add(new float[] { (u - vmax) / a, -a });
                    phases.Add(new float[] { (d - dShed - dStop) / vmax, 0f });
                    phases.Add(new float[] { vmax / a, -a });
                }
                else
                {
                    phases.Add(new float[] { (d - dStopFromU) / u, 0f });
                    phases.Add(new float[] { u / a, -a });
                }
            }
            else
            {
                float dUp = (vmax * vmax - u * u) / (2 * a);
                float dStop = vmax * vmax / (2 * a);
                if (dUp + dStop <= d)
                {
                    phases.Add(new float[] { (vmax - u) / a, a });
                    phases.Add(new float[] { (d - dUp - dStop) / vmax, 0f });
                    phases.Add(new float[] { vmax / a, -a });
                }
                else
                {
                    float vp = Mathf.Sqrt((2 * a * d + u * u) * 0.5f);
                    phases.Add(new float[] { (vp - u) / a, a });
                    phases.Add(new float[] { vp / a, -a });
                }
            }

            float s = 0f;
            float v = u;
            foreach (float[] ph in phases)
            {
                float dur = ph[0];
                float acc = ph[1];
                if (!(dur > 0.00001f))
                {
                    continue;
                }
                run.push(t,
                    new v3d(p0.vx + dx * s, p0.vy + dy * s, p0.vz + dz * s),
                    new v3d(dx * v, dy * v, dz * v),
                    new v3d(dx * acc, dy * acc, dz * acc));
                s += v * dur + 0.5f * acc * dur * dur;
                v = Mathf.Max(0f, v + acc * dur);
                t += dur;
            }
            run.push(t, dest, null, null);
            run.stop = t;
        }
    }
}
