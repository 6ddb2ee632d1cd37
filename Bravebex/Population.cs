/*
 * Builds a population of random closed tours in parallel and keeps the one with the lowest fitness
 * as BestTour. Each iteration links every city into a single cycle through ConnectionPrev and
 * ConnectionNext, shortens it with Opt2, scores it and then adds it to the shared list under a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ch.taldevik.GPXLib;
using Bravebex.Utils;

namespace Bravebex {
    class Population : List<Tour> {
        public Tour BestTour { get; set; }

        public void CreateRandomPopulation( int populationSize, Cities cityList,
            ThreadSafeRandom rand, int chanceToUseCloseCity, int localOptimizations ) {
            Parallel.For( 0, populationSize, tourCount => {
                // Each iteration gets its own Random, seeded from the shared generator, so
                // parallel iterations never share one Random instance.
                Random random = new Random( rand.Next() );
                Tour tour = new Tour( cityList );

                int firstCity = random.Next( cityList.Count );
                int prevCity = firstCity;
                // Only Count - 1 links are made here, and the link that closes the cycle is added
                // after the loop. With 4 cities this gives 3 links plus the closing one.
                for ( int k = 0; k < cityList.Count - 1; k++ ) {
                    int nextCity;
                    // A city that already has a predecessor is rejected,
                    // so no city is selected twice.
                    do {
                        // With probability chanceToUseCloseCity percent (0..100) a neighbour from
                        // CloseCities is tried, otherwise any city; a city with no free close city
                        // always falls back to a uniform pick.
                        nextCity = random.Next( 100 ) < chanceToUseCloseCity && cityList[prevCity].CloseCities.Exists( c => tour[c].ConnectionPrev == -1 && c != prevCity )
                            ? cityList[prevCity].CloseCities[random.Next( cityList[prevCity].CloseCities.Count )]
                            : random.Next( cityList.Count );
                    } while ( tour[nextCity].ConnectionPrev != -1 || nextCity == prevCity );

                    // The first city gets its ConnectionPrev on the first pass, so it is never
                    // picked again as a next city.
                    tour[prevCity].ConnectionPrev = nextCity;
                    tour[nextCity].ConnectionNext = prevCity;
                    prevCity                      = nextCity;
                }

                tour[prevCity].ConnectionPrev  = firstCity;
                tour[firstCity].ConnectionNext = prevCity;

                // The number of Opt2 passes is capped at half the city count.
                tour.Opt2( Math.Min( localOptimizations, cityList.Count / 2 ), random, false );

                tour.DetermineTourFitness( false );

                // The lock makes Add and the best-tour compare-and-replace one atomic step. The
                // order of tours in the list depends on thread timing.
                lock ( this ) {
                    Add( tour );

                    if ( BestTour == null || tour.TourFitness < BestTour.TourFitness ) {
                        BestTour = tour;
                    }
                }
            } );
        }
    }
}
