/*
 * Stand-in for the MATLAB Runtime's mx API library (libmx): real double matrices and scalars, their
 * data pointer, element count and first value, and their destruction. Built by the library's build
 * with gcc into libmx.dll, the name CMatlabWrapper loads.
 */
#include <stdlib.h>
#include "matrix.h"

mxArray *mxCreateDoubleMatrix(size_t m, size_t n, mxComplexity flag)
{
    mxArray *array = malloc(sizeof(mxArray));
    if (array == NULL)
        return NULL;
    array->m = m;
    array->n = n;
    array->pr = m * n > 0 ? calloc(m * n, sizeof(double)) : NULL;
    return array;
}

mxArray *mxCreateDoubleScalar(double value)
{
    mxArray *array = mxCreateDoubleMatrix(1, 1, mxREAL);
    if (array != NULL)
        array->pr[0] = value;
    return array;
}

double *mxGetPr(const mxArray *array)
{
    return array->pr;
}

size_t mxGetNumberOfElements(const mxArray *array)
{
    return array->m * array->n;
}

double mxGetScalar(const mxArray *array)
{
    return array->m * array->n > 0 ? array->pr[0] : 0.0;
}

void mxDestroyArray(mxArray *array)
{
    if (array == NULL)
        return;
    free(array->pr);
    free(array);
}
