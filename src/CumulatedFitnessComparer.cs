/*
 * Orders pairs of a chromosome and an accumulated fitness by the double value alone, ascending,
 * ignoring the chromosome.
 */
using System;
using System.Collections.Generic;

namespace ralvoZa {
    class CumulatedFitnessComparer : IComparer<KeyValuePair<Chromosome, double>> {
        public int Compare(KeyValuePair<Chromosome, double> x, KeyValuePair<Chromosome, double> y) {
            return x.Value.CompareTo(y.Value);
        }
    }
}
