/*
 * Picks a fixture's lighting and weather in one call to RandomiseTimeOfDay. It reads the fixture
 * month from the SeController and maps it through the home country's seasonal pattern to a band
 * from 0 to 5. That band selects five chance values, which a cumulative random roll then uses to
 * pick rain, snow, overcast or sunny. The chosen weather sets the controller's fog density and the
 * sun intensity and starts a particle system. It then switches to floodlights for late kick-offs
 * and tilts this light to a random angle. SetWeatherEffectSpeed later changes the speed of
 * whichever particle system that call left in weatherParticles.
 */
using System;
using UnityEngine;
namespace cyberio
{
    public class MatchTimeOfDay : MonoBehaviour
    {
        ParticleSystem weatherParticles;

        private System.Random rng = new System.Random();
        private float sunIntensity = 1.0f;
        private float chanceOfRain = 0.2f;
        private float chanceOfSnow = 0.2f;
        private float chanceOfClouds = 0.3f;
        private float chanceOfHeavyRain = 0.4f;
        private float chanceOfHeavySnow = 0.4f;
        private bool ALLOW_NIGHT_MATCHES = true;
        private bool ALWAYS_NIGHT_MATCHES = false;
        private bool ALLOW_WEATHER = true;
        private SeController controller;
        const int JAN = 1, FEB = 2, MAR = 3, APR = 4, MAY = 5, JUN = 6, JUL = 7, AUG = 8, SEP = 9, OCT = 10, NOV = 11, DEC = 12;
        /// <summary>
        /// Each array is indexed by the seasonal band, so every value in a month pattern must lie
        /// in 0 to 5; in band 0, snow 0.8 plus rain 0.2 already reach 1.0, so that band always
        /// gives rain or snow.
        /// </summary>
        float[] snowChances = { 0.8f, 0.4f, 0.2f, 0.0f, 0.0f, 0.0f };
        float[] rainChances = { 0.2f, 0.3f, 0.3f, 0.2f, 0.1f, 0.0f };
        float[] overcastChances = { 0.0f, 0.3f, 0.3f, 0.2f, 0.2f, 0.0f };
        float[] heavySnowChances = { 0.5f, 0.5f, 0.4f, 0.0f, 0.0f, 0.0f };
        float[] heavyRainChances = { 1.0f, 0.5f, 0.4f, 0.2f, 0.0f, 0.0f };

        /// <summary>
        /// Limits in degrees for the random light tilt, which falls in the range from -30 up to,
        /// but not including, 30.
        /// </summary>
        private const float MAX_X = 30f, MAX_Y = 30f;

        public void RandomiseTimeOfDay(short homeID)
        {
            controller = GameObject.Find("PitchHolder").GetComponent<SeController>();

            int fixtureMonth = (int)controller.g_matchday_nextfix.Time.Month;

            int[] whichWeatherMonths = GetCountrySeasonalTimes(homeID);
            // Month is 1 to 12 and the pattern is indexed from zero, so the pattern must hold an
            // entry for each of the twelve months.
            int seasonalTimes = whichWeatherMonths[fixtureMonth - 1];

            chanceOfSnow = snowChances[seasonalTimes];
            chanceOfRain = rainChances[seasonalTimes];
            chanceOfClouds = overcastChances[seasonalTimes];
            chanceOfHeavySnow = heavySnowChances[seasonalTimes];
            chanceOfHeavyRain = heavyRainChances[seasonalTimes];

            //if its evening, switch to using the night match lights and increase the ambient lighting
            if ((Game.instance.g_fixtureTime.Hour >= 20 && ALLOW_NIGHT_MATCHES) || ALWAYS_NIGHT_MATCHES)
            {
                // A kick-off hour of 20 or later, or ALWAYS_NIGHT_MATCHES, turns off the sun light
                // on this object and turns on both night lights.
                GetComponent<Light>().enabled = false;

                GameObject.Find("NightMatchLighting").GetComponent<Light>().enabled = true;
                GameObject.Find("NightMatchLighting/NightMatchLights").GetComponent<Light>().enabled = true;

                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;

                // Flat, near-white ambient light keeps the pitch evenly lit once the sun light is
                // off.
                RenderSettings.ambientLight = new Color(0.95f, 0.95f, 0.95f);
                // Both the fog clearing and the fixed sun angle further down read this flag.
                controller.nightMatch = true;
            }

            if (ALLOW_WEATHER == true)
            {
                // One roll is compared against running totals; for band 3 (rain 0.2, snow 0.0,
                // overcast 0.2), a roll of 0.15 gives rain, 0.35 gives overcast and 0.5 gives
                // sunny.
                double randomNum = rng.NextDouble();

                string weatherText = "Current Weather: ";
                if (randomNum <= chanceOfRain)
                {
                    // A second, independent roll picks heavy or light; in band 0 the heavy rain
                    // chance is 1.0, so all rain there is heavy.
                    randomNum = rng.NextDouble();
                    if (randomNum <= chanceOfHeavyRain)
                    {
                        //add particle effect for heavy rain
                        weatherParticles = GameObject.Find("WeatherEffects/HeavyRain").GetComponent<ParticleSystem>();
                        controller.fogDensity = 0.011f;
                        sunIntensity = 0.75f;

                        weatherText += "Heavy rain";
                    }
                    else
                    {
                        //add particle effect for normal rain
                        weatherParticles = GameObject.Find("WeatherEffects/LightRain").GetComponent<ParticleSystem>();
                        controller.fogDensity = 0.010f;
                        sunIntensity = 0.85f;

                        weatherText += "Light rain";
                    }
                }
                else if (randomNum <= (chanceOfRain + chanceOfSnow))
                {
                    // The snow branch also uses a fresh roll, compared only with
                    // chanceOfHeavySnow.
                    randomNum = rng.NextDouble();
                    if (randomNum <= (chanceOfHeavySnow))
                    {
                        //add particle effect for heavy snow
                        weatherParticles = GameObject.Find("WeatherEffects/HeavySnow").GetComponent<ParticleSystem>();
                        controller.fogDensity = 0.012f;
                        sunIntensity = 0.7f;

                        weatherText += "Heavy snow";
                    }
                    else
                    {
                        //add particle effect for normal snow
                        weatherParticles = GameObject.Find("WeatherEffects/LightSnow").GetComponent<ParticleSystem>();
                        controller.fogDensity = 0.011f;
                        sunIntensity = 0.8f;

                        weatherText += "Light snow";
                    }
                }
                else if (randomNum <= (chanceOfRain + chanceOfSnow + chanceOfClouds))
                {
                    //add overcast weather
                    controller.fogDensity = 0.010f;
                    // Overcast does not assign weatherParticles, so no particles are started for
                    // it in this call.
                    sunIntensity = 0.9f;

                    weatherText += "Overcast";
                }
                else
                {
                    //add sunny weather
                    controller.fogDensity = 0.0f;

                    weatherText += "Sunny";
                }

                // A night match clears the fog no matter which weather was rolled.
                if (controller.nightMatch) controller.fogDensity = 0.0f;

                // In this call, only the rain and snow branches assign weatherParticles.
                if (weatherParticles != null)
                    weatherParticles.Play();
            }

            // NextDouble gives a value from 0 up to 1, which is mapped to -1 up to 1 and then
            // scaled; for example, 0.75 becomes 0.5 and then 15 degrees.
            float newX = (float)((rng.NextDouble() * 2.0 - 1.0) * MAX_X);
            float newY = (float)((rng.NextDouble() * 2.0 - 1.0) * MAX_Y);

            if (controller.nightMatch)
            {
                // At night the X angle is fixed at 95 and the intensity is not set, because the
                // sun light is already disabled.
                newX = 95;
            }
            else
            {
                GetComponent<Light>().intensity = sunIntensity;
            }

            // The rotation of this light object sets the direction the lighting comes from.
            transform.localEulerAngles = new Vector3(newX, newY, 0.0f);
        }

        /// <summary>
        /// Called with a speed so the particle effect can follow a change in playback speed.
        /// </summary>
        public void SetWeatherEffectSpeed(float speed)
        {
            if (weatherParticles != null)
            {
                if (weatherParticles.main.simulationSpeed != speed)
                {
                    // MainModule is a struct that wraps the particle system, so setting a property
                    // through this copy still changes the system.
                    var main = weatherParticles.main;
                    main.simulationSpeed = speed;
                }
            }
        }

        /// <summary>
        /// Returns the month-to-band pattern. An entry in WEATHER_PER_COUNTRY for the country code
        /// is used first. Otherwise the country's latitude and hemisphere choose a cold, medium or
        /// hot default.
        /// </summary>
        private int[] GetCountrySeasonalTimes(short homeClubID)
        {
            int[] whichWeatherMonths = WeatherStaticData.DEFAULT_MEDIUM_N;

            string countryCode = CountryData.GetCode(Club.GetAssociationID(homeClubID));
            int homeCountryId = CountryData.GetCountryIDFromCode(countryCode);

            if (Game.isInternational)
            {
                // International games replace the home country with id 189 for both the code and
                // the latitude lookups.
                homeCountryId = 189;
                countryCode = CountryData.GetCode(homeCountryId);
            }
            float latitude = CountryData.GetLatitude(homeCountryId);
            float longitude = CountryData.GetLongitude(homeCountryId);

            // North of the equator, a latitude above 55 is cold, above 30 up to 55 is medium, and
            // the rest is hot; for example, 52 gives medium. The southern side mirrors this, so
            // -35 gives medium south.
            int DEFAULT_HOT_TO_COLD_LATITUDE_THRESHOLD = 55;
            int DEFAULT_COLD_TO_MEDIUM_LATITUDE_THRESHOLD = 30;

            if (WeatherStaticData.WEATHER_PER_COUNTRY.ContainsKey(countryCode))
            {
                whichWeatherMonths = WeatherStaticData.WEATHER_PER_COUNTRY[countryCode].pattern;
            }
            else if (latitude >= 0)//north hemisphere
            {
                // A latitude of exactly 0 takes this northern branch.
                if (latitude > DEFAULT_HOT_TO_COLD_LATITUDE_THRESHOLD)
                {
                    whichWeatherMonths = WeatherStaticData.DEFAULT_COLD_N;
                }
                else if (latitude > DEFAULT_COLD_TO_MEDIUM_LATITUDE_THRESHOLD)
                {
                    whichWeatherMonths = WeatherStaticData.DEFAULT_MEDIUM_N;
                }
                else
                {
                    whichWeatherMonths = WeatherStaticData.DEFAULT_HOT_N;
                }
            }
            else
            {
                if (latitude < -DEFAULT_HOT_TO_COLD_LATITUDE_THRESHOLD)
                {
                    whichWeatherMonths = WeatherStaticData.DEFAULT_COLD_S;
                }
                else if (latitude < -DEFAULT_COLD_TO_MEDIUM_LATITUDE_THRESHOLD)
                {
                    whichWeatherMonths = WeatherStaticData.DEFAULT_MEDIUM_S;
                }
                else
                {
                    whichWeatherMonths = WeatherStaticData.DEFAULT_HOT_S;
                }
            }

            return whichWeatherMonths;
        }
    }
}
