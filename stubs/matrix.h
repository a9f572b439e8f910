/*
 * Stand-in for the MATLAB Runtime's mx API header (matrix.h). The MATLAB Runtime cannot be had here;
 * this declares the few mx functions that CMatlabWrapper and the MatlabComputeScaleAndDropOff stand-in
 * use, implemented by libmx.c (built as libmx.dll).
 */
#ifndef MATRIX_H
#define MATRIX_H

#include <stddef.h>

typedef enum { mxREAL, mxCOMPLEX } mxComplexity;

/* A real double m x n matrix, column-major. */
typedef struct mxArray_tag
{
    size_t m;
    size_t n;
    double *pr;
} mxArray;

mxArray *mxCreateDoubleMatrix(size_t m, size_t n, mxComplexity flag);
mxArray *mxCreateDoubleScalar(double value);
double *mxGetPr(const mxArray *array);
size_t mxGetNumberOfElements(const mxArray *array);
double mxGetScalar(const mxArray *array);
void mxDestroyArray(mxArray *array);

#endif
